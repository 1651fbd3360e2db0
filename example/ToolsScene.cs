using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using WordGame;

public static class ToolsScene
{
    public static void Build()
    {
        var puzzles = Resources.LoadAll<Puzzle>("Puzzles").ToArray();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();

        var cell = Engine.NewPrefab("GridCell");
        cell.AddComponent<Image>();
        var cellText = Child(cell, "Text").AddComponent<Text>();
        cellText.enabled = false;

        var grid = Child(canvas.gameObject, "Grid");
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);

        var ui = new GameObject("LevelCreatorUI").AddComponent<LevelCreatorUI>();
        ui.glg = grid.AddComponent<GridLayoutGroup>();
        ui.canvas = canvas;
        ui.GridCellButtonprefab = cell;
        ui.puzzles = puzzles;
        ui.emptyCell = Color.gray;
        ui.fullCell = Color.white;
        ui.infoText = Child(canvas.gameObject, "InfoText").AddComponent<Text>();

        new GameObject("LevelCreator").AddComponent<LevelCreator>();
        new GameObject("FileManager").AddComponent<FileManager>().len = 4;
        new GameObject("PuzzleTester").AddComponent<PuzzleTester>().AllPuzzles = puzzles.ToList();

        var shop = Child(canvas.gameObject, "ShopButton");
        shop.AddComponent<Image>();
        shop.AddComponent<Button>();
        shop.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 160);
        shop.transform.position = new Vector3(960, 1800, 0);

        var marker = Child(canvas.gameObject, "PositionTester");
        marker.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        marker.transform.position = new Vector3(200, 400, 0);
        marker.AddComponent<PositionTester>().shopButton = shop;

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
