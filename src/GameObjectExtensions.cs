/*
 * Searches a GameObject's hierarchy by name through the Transforms from GetComponentsInChildren,
 * with isHideObject passed as the include-inactive switch. FindDeep returns a single match and
 * FindDeepArray returns every match. Each handles three cases: an empty name takes children
 * without filtering, isContains matches a substring, and otherwise the name must match exactly. A
 * named search that finds nothing logs a warning that suggests enabling isHideObject, then returns
 * null.
 */
using System;
using UnityEngine;
using System.Linq;

public static class GameObjectExtensions
{
    /// <summary>
    /// Transform を探す
    /// </summary>
    /// <param name="self">The UIObject.</param>
    /// <param name="iName">Name of the i.</param>
    /// <param name="isContains">If set to <c>true</c> [is contains].</param>
    /// <param name="isHideObject">If set to <c>true</c> [is hide object].</param>
    public static GameObject FindDeep(this GameObject self, string iName = "", bool isContains = false, bool isHideObject = false)
    {
        // The result includes self's own Transform, so fewer than 2 entries means there are no
        // descendants to return.
        var transforms = self.GetComponentsInChildren<Transform>(isHideObject);

        if (iName == string.Empty)
        {
            if (transforms.Length < 2)
                return null;

            // Index 1 is the first entry after self in the order GetComponentsInChildren returns.
            return transforms[1].gameObject;
        }
        else if (isContains)
        {
            // string.Contains is case-sensitive, and self's own name can match here too.
            var target = transforms.Where(e => e.name.Contains(iName));

            if (!target.Any())
            {
                PCE2.DebugLog.LogWarning(LogLevel.Level2, "{0} から {1} が見つかりませんでした\n{2}", self.name, iName, isHideObject == false ? "アクティブではない可能性があるので、isHideObject を true にしてください" : string.Empty);
                return null;
            }

            // When several names match, the earliest one in the returned order wins.
            return target.First().gameObject;
        }
        else
        {
            var target = transforms.Where(e => e.name == iName);

            if (!target.Any())
            {
                PCE2.DebugLog.LogWarning(LogLevel.Level2, "{0} から {1} が見つかりませんでした\n{2}", self.name, iName, isHideObject == false ? "アクティブではない可能性があるので、isHideObject を true にしてください" : string.Empty);
                return null;
            }

            return target.First().gameObject;
        }
    }


    /// <summary>
    /// 配列を探す
    /// 基本的に CharacterCulling 用かも
    /// </summary>
    /// <param name="self">The UIObject.</param>
    /// <param name="iName">Name of the i.</param>
    /// <param name="isContains">If set to <c>true</c> [is contains].</param>
    /// <param name="isHideObject">If set to <c>true</c> [is hide object].</param>
    public static GameObject[] FindDeepArray(this GameObject self, string iName = "", bool isContains = false, bool isHideObject = false)
    {
        var transforms = self.GetComponentsInChildren<Transform>(isHideObject);

        if (iName == string.Empty)
        {
            if (transforms.Length < 2)
                return null;

            // With an empty name the array holds self as well as every descendant.
            return transforms.Select(e => e.gameObject).ToArray();
        }
        else if (isContains)
        {
            var target = transforms.Where(e => e.name.Contains(iName));

            if (!target.Any())
            {
                PCE2.DebugLog.LogWarning(LogLevel.Level2, "{0} から {1} が見つかりませんでした\n{2}", self.name, iName, isHideObject == false ? "アクティブではない可能性があるので、isHideObject を true にしてください" : string.Empty);
                return null;
            }

            return target.Select(e => e.gameObject).ToArray();
        }
        else
        {
            var target = transforms.Where(e => e.name == iName);

            if (!target.Any())
            {
                PCE2.DebugLog.LogWarning(LogLevel.Level2, "{0} から {1} が見つかりませんでした\n{2}", self.name, iName, isHideObject == false ? "アクティブではない可能性があるので、isHideObject を true にしてください" : string.Empty);
                return null;
            }

            return target.Select(e => e.gameObject).ToArray();
        }
    }
}
