using UnityEngine;

namespace Start
{
    // The world map: the map object with its tile, building and troop prefabs under the world
    // root, the HUD of the world view under the world UI root, and the world's screens under UI Root.
    public static partial class Scenes
    {
        static partial void BuildWorldMap(GameObject uiRoot)
        {
            var switcher = Object.FindObjectOfType<UISwitchMapView>() ?? TemporarySwitch(uiRoot);

            var map = new GameObject("WorldMap");
            map.transform.SetParent(switcher.WorldRootObject.transform);
            var world = map.AddComponent<WorldMap>();
            world.SizeX = 767;
            world.SizeY = 383;
            world.BorderMargin = 2;
            world.TileSizeX = 2;
            world.TileSizeY = 1;
            world.CellSizeX = 32;
            world.CellSizeY = 32;
            world.ViewSizeX = 12;
            world.ViewSizeY = 8;
            world.ViewOffset = 1;
            world.WorldMapCamera = switcher.WorldCamera.GetComponent<Camera>();
            world.GroundPrefab = EngineLoop.Prefab(() =>
            {
                var tile = new GameObject("Tile");
                tile.AddComponent<SpriteRenderer>();
                tile.AddComponent<Animation>();
                var clickable = tile.AddComponent<ClickableTile>();
                clickable.Renderer = tile.GetComponent<SpriteRenderer>();
                clickable.RandomSprites = new[] { new Sprite { name = "ground" } };
                clickable.EndgameGroundSprites = new[] { new Sprite { name = "ground_blocked" } };
                clickable.BuildingPrefab = WorldBuilding("City");
                clickable.ResourceFieldPrefab = WorldBuilding("ResourceField");
                clickable.JunkyardPrefab = WorldBuilding("Junkyard");
                clickable.EndgamePrefab = WorldBuilding("EndgameGoal");
                clickable.EndgamePrefab.gameObject.AddComponent<EndgameGoalBuilding>();
                return tile;
            }).transform;
            map.AddComponent<WorldMapTroops>().TroopPrefab = EngineLoop.Prefab(() =>
            {
                var troop = new GameObject("Troop");
                troop.AddComponent<MapTroop>();
                return troop;
            });
            map.AddComponent<TrailManager>();
            map.AddComponent<UIWorldMapHandler>();
            map.AddComponent<PoolBossInitialize>();
        }

        static UISwitchMapView TemporarySwitch(GameObject uiRoot)
        {
            new GameObject("UIOverlay").AddComponent<UIOverlay>().transform.SetParent(uiRoot.transform);
            var switcher = new GameObject("MapSwitch").AddComponent<UISwitchMapView>();
            switcher.transform.SetParent(uiRoot.transform);
            foreach (string name in new[] { "Base", "World" })
            {
                var root = new GameObject(name + "RootObject");
                var uiPart = new GameObject(name + "UiRootObject");
                uiPart.transform.SetParent(uiRoot.transform);
                uiPart.AddComponent<UITweenGroup>();
                var camera = new GameObject(name + "Camera");
                camera.AddComponent<Camera>();
                camera.AddComponent<CameraTouchMovement>();
                var mover = camera.AddComponent<CameraMovementController>();
                mover.IsBaseCamera = name == "Base";
                mover.OrthoSizeMin = 3;
                mover.OrthoSizeMax = 6;
                typeof(UISwitchMapView).GetField(name + "RootObject").SetValue(switcher, root);
                typeof(UISwitchMapView).GetField(name + "UiRootObject").SetValue(switcher, uiPart);
                typeof(UISwitchMapView).GetField(name + "Camera").SetValue(switcher, camera);
            }
            return switcher;
        }

        static Transform WorldBuilding(string name)
        {
            var building = new GameObject(name);
            building.AddComponent<SpriteRenderer>();
            building.AddComponent<ClickableWorldBuilding>().Renderer = building.GetComponent<SpriteRenderer>();
            building.AddComponent<PveFieldLabel>();
            return building.transform;
        }
    }
}
