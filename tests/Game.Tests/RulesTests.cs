/*
 * Checks game rules held in loaded assets and plain types without running the engine loop. It
 * covers building level lookup, endgame goal points, the login feature list, and which requirement
 * results can be bought over.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RulesTests
    {
        [Fact]
        public void BuildingLevelsCountFromOneAndEndAtTheLastShippedLevel()
        {
            var hq = Resources.Load<BuildingDefinition>("Meta/Buildings/hq");

            Assert.Equal("hq", hq.Id);
            Assert.Null(hq.GetLevel(0));
            // Levels are numbered from 1, so level n is Levels[n − 1]; 0 and MaxLevel + 1 return
            // null.
            Assert.Same(hq.Levels[0], hq.GetLevel(1));
            Assert.Same(hq.Levels[hq.MaxLevel - 1], hq.GetLevel(hq.MaxLevel));
            Assert.Null(hq.GetLevel(hq.MaxLevel + 1));
            // The last level requires the final_upgrade resource.
            Assert.Contains(hq.GetLevel(hq.MaxLevel).Requirements, r => r.Type == BuildRequirementType.RESOURCE && r.Key == "final_upgrade");
            Assert.Equal(0, hq.GetLevel(1).GetModifierValue(ModifierType.type1Rate));
            Assert.DoesNotContain(ModifierType.power, hq.GetBaseModifierTypes());
        }

        [Fact]
        public void EndgamePointsFillOneLevelAfterAnotherAndUnlockTheirModifiers()
        {
            var goal = Resources.Load<EndgameGoalDefinitions>("Meta/Endgame/GoalsDb").GetGoal("goal_1");
            int first = goal.Levels[0].Points, second = goal.Levels[1].Points;
            int levelPoints, totalPoints;

            // One point short of the first level stays at level 0, with the first level's points
            // still to reach and no modifiers.
            Assert.Equal(0, goal.GetLevelFromPoints(first - 1, out levelPoints, out totalPoints));
            Assert.Equal(first, levelPoints);
            Assert.Empty(goal.GetModifiersFromPoints(first - 1));

            // One point past the first level gives level 1; the points counted so far are the
            // first level's, and its modifiers apply.
            Assert.Equal(1, goal.GetLevelFromPoints(first + 1, out levelPoints, out totalPoints));
            Assert.Equal(second, levelPoints);
            Assert.Equal(first, totalPoints);
            Assert.Equal(goal.Levels[0].Modifiers, goal.GetModifiersFromPoints(first + 1));

            // A huge point total gives the number of levels, and the lookup does not go past them.
            Assert.Equal(goal.Levels.Length, goal.GetLevelFromPoints(int.MaxValue / 2, out levelPoints, out totalPoints));
            Assert.Null(Resources.Load<EndgameGoalDefinitions>("Meta/Endgame/GoalsDb").GetGoal("no_such_goal"));
        }

        [Fact]
        public void LoginFeatureListEnablesNamedFeaturesAndAnEmptyListResetsThem()
        {
            // Unknown feature names are ignored, and unnamed features stay off.
            FFFeatures.SetEnabledFeatures(new[] { "equipment", "no_such_feature" });
            Assert.True(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT));
            Assert.False(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.FFCONNECT));

            // An empty list turns off the features enabled before.
            FFFeatures.SetEnabledFeatures(new string[0]);
            Assert.False(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT));
        }

        [Fact]
        public void OnlyMissingResourcesAndTheWorkersHelmetCanBeBoughtOver()
        {
            var resource = new RequirementResult { Type = BuildRequirementType.RESOURCE, Key = "TYPE_1", Required = 400, Have = 100, Missing = 300 };
            var helmet = new RequirementResult { Type = BuildRequirementType.RESOURCE, Key = "final_upgrade", Required = 1, Missing = 1 };
            var building = new RequirementResult { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Required = 2, Have = 1, Missing = 1 };
            // Missing −1 means more than required is present, which passes.
            var met = new RequirementResult { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Required = 2, Have = 3, Missing = -1 };

            Assert.False(resource.Passed);
            Assert.True(resource.IsOverrideable);
            Assert.True(helmet.IsOverrideable);
            // Only resource requirements, including the final_upgrade key, can be bought over;
            // building levels cannot.
            Assert.False(building.IsOverrideable);
            Assert.True(met.Passed);
        }
    }
}
