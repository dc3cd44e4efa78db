/*
 * Sorts item lists in place by grid position, X ascending, then Y ascending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Proto;

public static class PropsUtility
{
    /// <summary>
    /// 按位置排序物品
    /// </summary>
    public static void SortPropsByGrid(List<ItemDetail> list)
    {
        list.Sort((a, b) =>
        {
            var gridA = a.Grid;
            var gridB = b.Grid;

            // 先比较 X，X 相同时比较 Y，保证左下角先排序
            int comparison = gridA.X.CompareTo(gridB.X);
            if (comparison != 0)
                return comparison;
            comparison = gridA.Y.CompareTo(gridB.Y);
            if(comparison != 0)
                return comparison;
            // List.Sort is not stable, so items sharing the same grid cell may end up in any
            // order.
            return 0;
        });
    }
}
