/*
 * Recycles board cells. Returned cells are parked inactive as children of the pool. GetObject
 * reuses the first parked cell or instantiates the prefab, then resets its colours, text and word
 * data to a blank state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardObjectPool : MonoBehaviour
{
    public GameObject cellPrefab;

    public GameObject GetObject()
    {
        GameObject cell;
        if (transform.childCount > 0)
        {
            cell = transform.GetChild(0).gameObject;
            // Detaching the cell keeps the pool's childCount equal to the number of parked cells.
            cell.transform.SetParent(null, false);
            cell.SetActive(true);
        }
        else
        {
            cell = Instantiate(cellPrefab);
        }

        // The loop runs backwards because detaching a child shifts the indices after it. The child
        // is detached before Destroy, which only takes effect later, so it no longer counts as one
        // of the cell's children.
        for (int i = cell.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = cell.transform.GetChild(i);
            if (child.name == "coin" || child.name == "highlight")
            {
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        // Colours are copied from the prefab so any tint left from earlier use is undone.
        cell.GetComponent<Image>().color = cellPrefab.GetComponent<Image>().color;
        Text text = cell.GetComponentInChildren<Text>();
        text.color = cellPrefab.GetComponentInChildren<Text>().color;
        text.text = string.Empty;
        text.enabled = false;

        GridCellController gcc = cell.GetComponent<GridCellController>();
        // -1 marks a cell that belongs to no word and no letter position yet.
        gcc.wordIndex = -1;
        gcc.charIndex = -1;
        gcc.VerticalWord = null;
        gcc.HorizontalWord = null;
        gcc.isFirstLetterOfWord = false;
        return cell;
    }

    public void ReturnObject(GameObject cell)
    {
        // Tweens are cancelled so no running animation keeps changing a parked cell.
        LeanTween.cancel(cell);
        cell.transform.SetParent(transform, false);
        cell.SetActive(false);
    }
}
