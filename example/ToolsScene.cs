/*
 * Builds the Tools scene. Every Puzzle asset under Puzzles is loaded, and the same puzzles go to
 * the level-creator UI as an array and to the puzzle tester as a list. The scene also gets a
 * grid-cell prefab, a 1000x1000 grid driven by a GridLayoutGroup, an info text and a shop button.
 * A marker object is given that shop button, and a tagged main camera is added.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using WordGame;

public static partial class Scenes
{
    static void BuildTools()
    {
        var puzzles = Resources.LoadAll<Puzzle>("Puzzles").ToArray();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();

        var cell = Engine.NewPrefab("GridCell");
        cell.AddComponent<Image>();
        var cellText = Add<Text>("Text", cell.transform);
        // The cell's text starts disabled, the same state BoardObjectPool gives cells it hands
        // out.
        cellText.enabled = false;

        var grid = Make("Grid", canvas.transform);
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);

        var ui = new GameObject("LevelCreatorUI").AddComponent<LevelCreatorUI>();
        // The layout group sits on the grid object, so it arranges whatever cells are placed under
        // the grid.
        ui.glg = grid.AddComponent<GridLayoutGroup>();
        ui.canvas = canvas;
        ui.GridCellButtonprefab = cell;
        ui.puzzles = puzzles;
        ui.emptyCell = Color.gray;
        ui.fullCell = Color.white;
        ui.infoText = Add<Text>("InfoText", canvas.transform);

        new GameObject("LevelCreator").AddComponent<LevelCreator>();
        new GameObject("FileManager").AddComponent<FileManager>().len = 4;
        new GameObject("PuzzleTester").AddComponent<PuzzleTester>().AllPuzzles = puzzles.ToList();

        var shop = Make("ShopButton", canvas.transform);
        shop.AddComponent<Image>();
        shop.AddComponent<Button>();
        shop.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 160);
        shop.transform.position = new Vector3(960, 1800, 0);

        var marker = Make("PositionTester", canvas.transform);
        marker.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        marker.transform.position = new Vector3(200, 400, 0);
        marker.AddComponent<PositionTester>().shopButton = shop;

        var camera = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }
}
