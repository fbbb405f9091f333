using Xunit;

namespace Game.Tests
{
    public class RulesTests
    {
        [Fact]
        public void LoginFeatureListEnablesNamedFeaturesAndAnEmptyListResetsThem()
        {
            FFFeatures.SetEnabledFeatures(new[] { "equipment", "no_such_feature" });
            Assert.True(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT));
            Assert.False(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.FFCONNECT));

            FFFeatures.SetEnabledFeatures(new string[0]);
            Assert.False(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT));
        }

        [Fact]
        public void OnlyMissingResourcesAndTheWorkersHelmetCanBeBoughtOver()
        {
            var resource = new RequirementResult { Type = BuildRequirementType.RESOURCE, Key = "TYPE_1", Required = 400, Have = 100, Missing = 300 };
            var helmet = new RequirementResult { Type = BuildRequirementType.RESOURCE, Key = "final_upgrade", Required = 1, Missing = 1 };
            var building = new RequirementResult { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Required = 2, Have = 1, Missing = 1 };
            var met = new RequirementResult { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Required = 2, Have = 3, Missing = -1 };

            Assert.False(resource.Passed);
            Assert.True(resource.IsOverrideable);
            Assert.True(helmet.IsOverrideable);
            Assert.False(building.IsOverrideable);
            Assert.True(met.Passed);
        }
    }
}
