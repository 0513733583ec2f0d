/*
 * A UI mode class deriving from ModeDLBase that adds no members.
 */
using UnityEngine;


namespace UI {
public class ModeDebug : ModeDLBase {
}
}
