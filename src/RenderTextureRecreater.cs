/*
 * Re-creates a render texture whose contents were lost and returns true only when it did so; a
 * null texture returns false.
 */
using System;

using UnityEngine;

public static class RenderTextureReCreater {
  public static Boolean CheckAndReCreate(RenderTexture rt) {
  	if (IsLost(rt)) {
  		rt.Create();
  		return true;
  	}
  	return false;
  }

  private static Boolean IsLost(RenderTexture rt) {
    return rt != null && !rt.IsCreated();
  }
}
