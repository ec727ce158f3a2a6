/// <summary>
/// Marks the data one list cell shows; ContentListView hands each item to its Cell.
/// </summary>
public interface ICellData
{
}
