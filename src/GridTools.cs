/*
 * Resizes a content RectTransform to fit the children of its GridLayoutGroup, growing its height
 * for a vertical grid or its width for a horizontal one. initGrideInfo must run first: it caches
 * the grid's cell size, spacing, padding and starting size, and both ChangeSize methods compute
 * columns or rows from those cached values and the current child count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridTools
{

    public GridLayoutGroup m_Grid;

    private Vector2 mGridCellSize;
    private Vector2 mGridSpacing;
    private RectOffset mGridPadding;
    private Vector2 mGridSize;

    private RectTransform mGroupRect;

    /// <summary>
    /// The values are cached once. Later edits to the grid are not seen until this runs again, and
    /// the ChangeSize methods keep using the starting size even after they have resized the
    /// content.
    /// </summary>
    public void initGrideInfo(GameObject go)
    {
        m_Grid = go.GetComponent<GridLayoutGroup>();
        mGroupRect = go.GetComponent<RectTransform>();
        mGridCellSize = m_Grid.cellSize;
        mGridSize = mGroupRect.sizeDelta;
        mGridSpacing = m_Grid.spacing;
        mGridPadding = m_Grid.padding;
    }


    /// <summary>
    ///  调整content.height值
    /// </summary>
    public void ChangeSize_Vertical()
    {
        //(Width- cellWidth - padding.left-padding.right) / (cellWidth + spacingX) + 1
        int ColumnNum = Mathf.FloorToInt((mGridSize.x - mGridCellSize.x - mGridPadding.left - mGridPadding.right) / (mGridCellSize.x + mGridSpacing.x)) + 1;

        //content.childCount / ColumnNum
        int RowNum = Mathf.CeilToInt(mGroupRect.childCount / (float)ColumnNum);

        //content.height= RowNum * cellHeight + (RowNum-1) * spacingY + padding.top + padding.bottom
        mGroupRect.sizeDelta = new Vector2(mGroupRect.sizeDelta.x, RowNum * mGridCellSize.y + (RowNum - 1) * mGridSpacing.y + mGridPadding.top + mGridPadding.bottom);

        // Example: width 500, cells 100x100, padding 10 on each side, spacing 20 gives columns =
        // floor(380/120)+1 = 4. Then 10 children give ceil(2.5) = 3 rows, height 3*100 + 2*20 + 20
        // = 360, and y is set to -180, half the new height.
        mGroupRect.localPosition = new Vector3(mGroupRect.localPosition.x, mGroupRect.sizeDelta.y * -0.5f, mGroupRect.localPosition.z);
    }

    /// <summary>
    /// 调整content.width值
    /// </summary>
    public void ChangeSize_Horizontal()
    {
        //((Height-cellHeight - padding.top-padding.botoom)/(cellHeight+spacingY)+1;
        int RowNum = Mathf.FloorToInt((mGridSize.y - mGridCellSize.y - mGridPadding.top - mGridPadding.bottom) / (mGridCellSize.y + mGridSpacing.y)) + 1;

        //content.childCount / RowNum
        int ColumnNum = Mathf.CeilToInt(mGroupRect.childCount / (float)RowNum);

        //content.width= ColumnNum * cellWidth + (ColumnNum-1) * spacing x  +  padding.left + padding.right
        mGroupRect.sizeDelta = new Vector2(ColumnNum * mGridCellSize.x + (ColumnNum - 1) * mGridSpacing.x + mGridPadding.left + mGridPadding.right, mGroupRect.sizeDelta.y);

        // Same steps on the other axis, with x set to half the new width. With no children the
        // count is 0, and (count-1) makes the size the padding minus one spacing.
        mGroupRect.localPosition = new Vector3(mGroupRect.sizeDelta.x * 0.5f, mGroupRect.localPosition.y, mGroupRect.localPosition.z);

    }

}
