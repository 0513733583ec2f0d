/*
 * Holds one table of short skin codes per asset category. Each category also has a MaxSkinIndex
 * count. In every category MaxSkinIndex equals the table's length, so usable indices run from 0 to
 * MaxSkinIndex minus 1; for example, Boss accepts 0 to 4.
 */
using System;
using UnityEngine;

public static class AssetBundleSkinName {
  public static class UI_InGame_CharaDependent {
    /// <summary>
    /// This is a count, not the last index: index 9 would be out of range for this nine-entry
    /// table.
    /// </summary>
    public const Int32 MaxSkinIndex = 9;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
      "bf",
      "bg",
      "bh",
      "bi",
    };
  }

  public static class UI_InGame_MapDependent {
    public const Int32 MaxSkinIndex = 10;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
      "bf",
      "bg",
      "bh",
      "bi",
      "bj"
    };
  }

  public static class Sound {
    public const Int32 MaxSkinIndex = 1;
    public static readonly String[] SkinTable = {
      "ba"
    };
  }

  public static class Character {
    public const Int32 MaxSkinIndex = 9;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
      "bf",
      "bg",
      "bh",
      "bi",
    };
  }

  public static class Boss {
    public const Int32 MaxSkinIndex = 5;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
    };
  }

  public static class Tunnel {
    public const Int32 MaxSkinIndex = 12;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
      "bf",
      "bg",
      "bh",
      "bi",
      "bj",
      "bk",
      "bl"
    };
  }

  public static class Map {
    public const Int32 MaxSkinIndex = 10;
    /// <summary>
    /// Unlike the other tables, this one skips some codes in the sequence. Index 4 here gives "bf",
    /// while index 4 in Tunnel gives "be", so indices cannot be shared across categories.
    /// </summary>
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "bf",
      "bg",
      "bh",
      "bi",
      "bk",
      "bl"
    };
  }

  public static class Skybox {
    public const Int32 MaxSkinIndex = 13;
    public static readonly String[] SkinTable = {
      "ba",
      "bb",
      "bc",
      "bd",
      "be",
      "bf",
      "bg",
      "bh",
      "bi",
      "bj",
      "bk",
      "bl",
      "bcm"
    };
  }
}
