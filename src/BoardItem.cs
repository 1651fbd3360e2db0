/// <summary>
/// Holds a board cell's row, column and character, where a characterNumber of -2 marks the item as
/// null.
/// </summary>
public class BoardItem
{
    public int row;
    public int column;
    public int characterNumber;
    public char character;

    public BoardItem()
    {

    }

    public bool isNotNull() { return this.characterNumber != -2; }

    public bool isEmpty() { return this.character == '0'; }

    public override string ToString()
    {
        if (this.characterNumber == -2)
            return "Null";

        // Formats a cell at row 2, column 5 holding 'A' as "[2:5] = A".
        return "[" + this.row + ":" + this.column + "] = " + this.character;
    }
}
