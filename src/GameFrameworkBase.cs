/*
 * Declares an empty class with no members or behaviour of its own.
 */
using PCE2.Map;

using UnityEngine;
using CharDataHolder;
using PCE2.Define;

public class GameFrameworkBase
{

}
