/*
 * Sorts ListView rows by comparing the text of one subitem column, ignoring case; set SortColumn
 * and Order before a sort runs.
 */
using System.Collections;
using System.Windows.Forms;

namespace MultiDocWebView.UI
{
public class ListViewColumnSorter : IComparer
{
    private int columnToSort;
    private SortOrder orderOfSort;
    private CaseInsensitiveComparer objectCompare;

    public ListViewColumnSorter()
    {
        columnToSort = 0;
        orderOfSort = SortOrder.Ascending;
        objectCompare = new CaseInsensitiveComparer();
    }

    public int Compare(object x, object y)
    {
        ListViewItem itemX = (ListViewItem)x;
        ListViewItem itemY = (ListViewItem)y;

        // SortColumn must be a valid subitem index for both rows, or this lookup throws.
        string textX = itemX.SubItems[columnToSort].Text;
        string textY = itemY.SubItems[columnToSort].Text;

        int result = objectCompare.Compare(textX, textY);

        if (orderOfSort == SortOrder.Ascending)
        {
            return result;
        }
        else if (orderOfSort == SortOrder.Descending)
        {
            // Negating the result flips the order, so "a" before "b" becomes "b" before "a".
            return -result;
        }
        // SortOrder.None counts every pair as equal.
        return 0;
    }

    public int SortColumn
    {
        get { return columnToSort; }
        set { columnToSort = value; }
    }

    public SortOrder Order
    {
        get { return orderOfSort; }
        set { orderOfSort = value; }
    }
}
}
