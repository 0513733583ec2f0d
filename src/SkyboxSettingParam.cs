/*
 * Holds skybox settings as an asset that can be created from the editor. It stores a movie's name
 * and size, the positions and size of its cuts, a list of pattern blocks and a return-from-last
 * count. Each pattern block holds per-cut colour, rotation, blur and kick-response values. Every
 * outer setting is a private serialized field behind a getter-only property, so other code can
 * read these values but only the inspector or the asset data sets them.
 */
using UnityEngine;

[CreateAssetMenu]
public class SkyboxSettingParam : ScriptableObject
{
    [System.Serializable]
    public class Cuts
    {
        public int cutIndex = 0;
        public Color mulColor = Color.white;
        /// <summary>
        /// Range only shapes the inspector slider, so values assigned from code are not clamped.
        /// </summary>
        [Range(0, 360)]
        public int baseHRotation = 0;
        [Range(0, 360)]
        public float HRotationPerFrame = 0f;
        public bool isReverseColor = false;
        public Color reverseMulColor = new Color(0.75f,0.75f,0.75f,1f);
        [Range(0, 10)]
        public float blurSize = 0f;
        public Color floorColor = Color.black;
        public Color powerupMulColor;
        [Range(0, 360)]
        public float powerupAddHRotationPerFrame;
        [Range(0, 5)]
        public float kickResponseMaxAddBlur;
        [Range(0, 0.5f)]
        public float kickResponseMaxShakePower;

        /// <summary>
        /// Field initializers run before this body, so floorColor ends up white rather than the
        /// declared black. reverseMulColor keeps its grey initializer because the body never
        /// touches it.
        /// </summary>
        public Cuts() {
            cutIndex = 0;
            mulColor = new Color(1, 1, 1, 1);
            baseHRotation = 0;
            HRotationPerFrame = 0f;
            isReverseColor = false;
            blurSize = 0f;
            floorColor = new Color(1f, 1f, 1f, 1f);
        }
    }

    [System.Serializable]
    public class PatternBlock
    {
        public Cuts[] cuts;
        public bool isReverseJustIn = false;
        [Range(0.0f, 1.0f)]
        public float updateProgress = 0.0f;
    }

    [SerializeField]
    private string _movieName;
    public string MovieName {
        get
        {
            return _movieName;
        }
    }

    [SerializeField]
    private Vector2 _movieSize;
    public Vector2 MovieSize
    {
        get
        {
            return _movieSize;
        }
    }

    [SerializeField]
    private Vector2[] _movieCutPositions;
    /// <summary>
    /// The getter returns the stored array itself, so a caller that changes an element changes the
    /// asset's data.
    /// </summary>
    public Vector2[] MovieCutPositions
    {
        get
        {
            return _movieCutPositions;
        }
    }

    [SerializeField]
    private Vector2 _movieCutSize;
    public Vector2 MovieCutSize
    {
        get
        {
            return _movieCutSize;
        }
    }
    [SerializeField]
    private PatternBlock[] _patternBlocks;
    public PatternBlock[] PatternBlocks
    {
        get
        {
            return _patternBlocks;
        }
    }

    [SerializeField]
    [Range(0, 10)]
    private int _returnFromLast = 3;
    public int ReturnFromLast
    {
        get
        {
            return _returnFromLast;
        }
    }
}
