/*
 * Fills this UI container with a grid of clones of GridElementObject. Refresh, which _Initialize
 * runs on Start, first checks that the template has a point anchor. It then destroys earlier
 * clones, counts how many cells fit along each axis, and lays them out. The layout starts from a
 * corner chosen by ElementCorner. Leftover space is handled by the alignment settings: they either
 * shift the whole block or widen the gaps so the outer cells touch the edges. Cloning and renaming
 * go through DLUnityUtility, and the later deletion finds clones only by their names.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DORLABEX.Components {

public class DLGridLayout : DLComponentBase {

    /// <summary>
    /// 生成するオブジェクト
    /// </summary>
    public GameObject GridElementObject;

    /// <summary>
    /// 余白
    /// </summary>
    public Vector2 Spacing;

    /// <summary>
    /// 要素が開始される位置
    /// </summary>
    public ElementStartCornerType  ElementCorner;

    /// <summary>
    /// 要素が配置される軸
    /// </summary>
    public AxisType  ElementAxis;

    /// <summary>
    /// グリッドエリアの上下方向の要素に対する処理の方法
    /// </summary>
    public VerticalType  VerticalAlignment;

    /// <summary>
    /// グリッドエリアの左右方向の要素に対する処理の方法
    /// </summary>
    public HorizontalType  HorizontalAlignment;

    /// <summary>
    /// 列数に制限をかけるか
    /// </summary>
    public bool LimitColumnElement = true;

    /// <summary>
    /// 列数に対する制限値
    /// </summary>
    public int LimitColumnElementVal = 1;

    /// <summary>
    /// 行数に制限をかけるか
    /// </summary>
    public bool LimitRowElement;

    /// <summary>
    /// 行数に対する制限値
    /// </summary>
    public int LimitRowElementVal = 1;

    private Vector2 mFieldSize;
    
    /// <summary>
    /// Grids with zero cells or more than 256 cells are not built, but old clones are still deleted
    /// first, so the area is left empty.
    /// </summary>
    private const int MaxPlacementVal = 256;

    /*===== Initialize =====*/
    
    public DLGridLayout() {
    }

    /*===== Public =====*/
    
    public void Refresh() {
        // セットされている値が適切かチェック
        if (_IsSetCorrecGridElement()) {
            _CreatePlacement();
        } else {
            // A missing template or a template with stretched anchors leaves the area empty, and
            // any earlier clones are removed.
            _ClearPlacement();
        }
    }

    /*===== Component override =====*/

    protected override void _Initialize() {
        Refresh();
    }

    /*===== Private =====*/

    // Placementを削除
    private void _ClearPlacement() {
        _DeleteAllElement();
    }

    // 正しくセットされているかどうか ※現状見た目を同じくするために上下左右の軸を中心にすること
    private bool _IsSetCorrecGridElement() {
        if (GridElementObject != null) {
            var gui = GridElementObject.ToGUI();
            // The template's anchorMin must equal its anchorMax. The placement math uses that
            // single anchor point as its reference inside the container and relies on the
            // element's size being fixed.
            return (gui.RectTransform.anchorMin.x == gui.RectTransform.anchorMax.x &&
                    gui.RectTransform.anchorMin.y == gui.RectTransform.anchorMax.y);
        }
        
        return false;
    }

    // 生成している要素を全て削除
    private void _DeleteAllElement() {
        List<GameObject> children = this.GetGUI().GetChildren();
        // The pattern is not anchored, so any child whose name contains "Element" followed by
        // digits counts as a clone and is destroyed.
        List<GameObject> targets = children.Where((aa) => Regex.IsMatch(aa.name, @"Element[\d]+")).ToList();
        targets.ForEach((aa) => Destroy(aa));
    }

    // 出現させるエレメント数の取得
    public void GetWithinRangeElementVal(out int oColumnVal, out int oRowVal) {
        Vector2 total_size = this.GetGUI().GetSize() + Spacing;
        Vector2 element_gui_size = GridElementObject.ToGUI().GetSize() + Spacing;
        // Adding Spacing once to the container works because n cells need n widths plus n-1 gaps.
        // For example, a 300 wide container with 90 wide cells and spacing 15 gives 315 / 105 = 3
        // columns, and the result is truncated.
        oColumnVal = (int)(total_size.x / element_gui_size.x);
        
        // 出現するエレメント幅を制限する
        if (LimitColumnElement && oColumnVal > LimitColumnElementVal) {
            oColumnVal = LimitColumnElementVal;
        }

        oRowVal = (int)(total_size.y / element_gui_size.y);
        
        // 出現するエレメント高さを制限する
        if (LimitRowElement && oRowVal > LimitRowElementVal) {
            oRowVal = LimitRowElementVal;
        }
    }

    // Placement作成
    private void _CreatePlacement() {
        // 既に生成している要素を削除する
        _DeleteAllElement();

        int column_val = 0;
        int row_val = 0;
        GetWithinRangeElementVal(out column_val, out row_val);
        
        // 数の検査
        int count = (column_val * row_val);
        if (count > 0 && count <= MaxPlacementVal) {
            _CreatePlacement(column_val, row_val);
        }

        mFieldSize = this.GetGUI().GetSize();
    }

    // 実際の生成
    private void _CreatePlacement(int iColumnVal, int iRowVal) {
        DLGUI myGUI = this.GetGUI();
        Vector2 mySize = myGUI.GetSize();

        DLGUI elementGUI = GridElementObject.ToGUI();
        Vector2 elementSize = elementGUI.GetSize();
        Vector2 pos = Vector2.zero;
        
        // 左下の座標を指定（※elementObjectのアンカーは要素の左下にあるていで計算するため）
        pos.x -= (elementGUI.RectTransform.anchorMin.x * mySize.x);
        // Moves the reference point from the template's anchor position to the container's
        // lower-left corner.
        pos.y -= (elementGUI.RectTransform.anchorMin.y * mySize.y);

        pos.x += (elementGUI.RectTransform.pivot.x * elementSize.x);
        // Adding pivot times size puts the element's lower-left corner on that container corner.
        pos.y += (elementGUI.RectTransform.pivot.y * elementSize.y);

        // 余白の取得
        Vector2 spacing = Spacing;
        
        // 開始位置に合わせて起点をずらす
        if (ElementCorner == ElementStartCornerType.UpperRight || ElementCorner == ElementStartCornerType.LowerRight) {
            // For right-hand start corners, the first element goes to the last column. Later
            // elements are presumably stepped leftward from there.
            pos.x += (iColumnVal - 1) * (elementSize.x + spacing.x);
        }

        if (ElementCorner == ElementStartCornerType.UpperLeft || ElementCorner == ElementStartCornerType.UpperRight) {
            // For upper start corners, the first element is raised to the top row.
            pos.y += (iRowVal - 1) * (elementSize.y + spacing.y);
        }
        
        // フィットさせた状態のサイズを出す
        Vector2 continuity_size = new Vector2((iColumnVal * elementSize.x) + ((iColumnVal - 1) * spacing.x),
                (iRowVal * elementSize.y) + ((iRowVal - 1) * spacing.y));
        // This is the leftover space after the tightly packed block. For example, a 320 wide
        // container holding 3 cells of 90 with spacing 15 leaves 20.
        Vector2 world_size = mySize - continuity_size;

        // Any alignment other than Center, Right or Bottom keeps the defaults here, 0 for x and 1
        // for y. This includes AdsorptionEdge, which the code below corrects.
        Vector2 mode_pivot = new Vector2(0, 1); // Left Upper
        if (HorizontalAlignment == HorizontalType.Center) {
            mode_pivot.x = 0.5f;
        } else if (HorizontalAlignment == HorizontalType.Right) {
            mode_pivot.x = 1f;
        }

        if (VerticalAlignment == VerticalType.Center) {
            mode_pivot.y = 0.5f;
        } else if (VerticalAlignment == VerticalType.Bottom) {
            mode_pivot.y = 0f;
        }

        // ピボットに余白を埋める
        pos.x += world_size.x * mode_pivot.x;
        // With the defaults, the block sits at the top-left. Center shifts it by half the
        // leftover, so 20 leftover gives an offset of 10.
        pos.y += world_size.y * mode_pivot.y;
        
        // エッジが接着するように調整する
        if (VerticalAlignment == VerticalType.AdsorptionEdge) {
            // AdsorptionEdge starts from a y factor of 1, because the block was already pushed to
            // the top. One row is pulled back by half the leftover to center it. Several rows
            // instead get the leftover shared among their gaps, so the outer rows touch both
            // edges.
            if (iRowVal == 1) {
                pos.y -= world_size.y / 2f;
            } else {
                // エレメントの余白を調整する
                spacing.y += world_size.y / (iRowVal - 1);
                if (ElementCorner == ElementStartCornerType.LowerLeft || ElementCorner == ElementStartCornerType.LowerRight) {
                    // Lower corners start at the bottom row, so the earlier upward shift by the
                    // leftover is undone.
                    pos.y -= world_size.y;
                }
            }
        }

        if (HorizontalAlignment == HorizontalType.AdsorptionEdge) {
            if (iColumnVal == 1) {
                // The x factor was 0 here, so a single column is centered by adding half the
                // leftover. With several columns, 20 leftover over 3 columns widens each gap by
                // 10, to 25.
                pos.x += world_size.x / 2f;
            } else {
                // エレメントの余白を調整する
                spacing.x += world_size.x / (iColumnVal - 1);
                if (ElementCorner == ElementStartCornerType.UpperRight || ElementCorner == ElementStartCornerType.LowerRight) {
                    // A right-hand start already sits (columns-1) widened steps in, so the full
                    // leftover is added to reach the right edge.
                    pos.x += world_size.x;
                }
            }
        }

        GameObject[] elements = DLUnityUtility.PlacementCloneGameObject(GridElementObject, gameObject, pos, iColumnVal, iRowVal,
                spacing, ElementCorner, ElementAxis);
        // Clones are found again later only by name through _DeleteAllElement's regex, so this
        // naming pattern and that regex have to stay in step.
        DLUnityUtility.RenameGameObjects(elements, "Element{Index:1}");
    }
}
}
