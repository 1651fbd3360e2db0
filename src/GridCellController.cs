/*
 * Marks a touch that starts on a word's first-letter cell and, on release, passes the start and
 * end positions to GridCellClickController.HandleSwipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GridCellController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int wordIndex = -1;
    public int charIndex = -1;
    public string VerticalWord;
    public string HorizontalWord;
    public bool isFirstLetterOfWord;

    void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isFirstLetterOfWord)
        {
            GridCellClickController.instance.touchPositonStart = eventData.position;
            GridCellClickController.instance.gcc = this;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Checks the cell stored at pointer-down, not this one, so any release is handled while
        // that stored cell is a first letter.
        if (GridCellClickController.instance.gcc != null && GridCellClickController.instance.gcc.isFirstLetterOfWord)
        {
            GridCellClickController.instance.touchPositonEnd = eventData.position;

            GridCellClickController.instance.HandleSwipe();
        }


    }
}
