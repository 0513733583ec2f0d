/*
 * Gives a MonoBehaviour type a static Instance that searches the loaded scene for an object of
 * that type on first access and caches it.
 */
using UnityEngine;

namespace DORLABEX {
public class MonoBehaviourSingleton<ClassType> : MonoBehaviour where ClassType : MonoBehaviour {
  public static ClassType Instance {
    get {
      if (sInstance == null) {
        sInstance = (ClassType)FindObjectOfType(/* type= */ typeof(ClassType));
      }
 
      return sInstance;
    }
  }

 #region private

  static ClassType sInstance;
 #endregion
}  // MonoBehaviourSingleton
}  // DORLABEX
