/*
 * Holds sprites assigned in the inspector and gives read-only access to them. Every property
 * returns the serialized reference as it is, so a slot left empty returns null.
 * TextExtension.SetText treats any child object that carries this component as embedded content
 * and destroys it before embedding the text again, so these holders are expected to live on
 * throwaway children of a Text.
 */
using UnityEngine;

public class ExtFontSpriteHolder : MonoBehaviour {
    [SerializeField] Sprite _nextGauge;
    public Sprite NextGauge { get { return _nextGauge; } }

    [SerializeField] Sprite _fruit;
    public Sprite FruitSprite { get { return _fruit; } }
    
    [SerializeField] Sprite _ghost;
    public Sprite NormalGhost { get { return _ghost; } }

    [SerializeField] Sprite _sleepingMinion;
    public Sprite SleepingMinion { get { return _sleepingMinion; } }

    [SerializeField] Sprite _minion;
    /// <summary>
    /// This property is named _Minion, with a leading underscore unlike most of the others, so
    /// callers must use that exact name.
    /// </summary>
    public Sprite _Minion { get { return _minion; } }

    [SerializeField] Sprite _powerCookie;
    public Sprite PowerCookie { get { return _powerCookie; } }

    [SerializeField] Sprite _ijike;
    public Sprite IjikeGhost { get { return _ijike; } }

    [SerializeField] Sprite _train;
    public Sprite GhostTrain { get { return _train; } }

    [SerializeField] Sprite _itemGhost;
    public Sprite ItemGhost { get { return _itemGhost; } }

    [SerializeField] Sprite _pacman;
    /// <summary>
    /// Like _Minion, this property is reached as _Pacman, not by the field name.
    /// </summary>
    public Sprite _Pacman { get { return _pacman; } }

    [SerializeField] Sprite _angryGhost;
    public Sprite AngryGhost { get { return _angryGhost; } }

    [SerializeField] Sprite _bomb;
    public Sprite Bomb { get { return _bomb; } }

    [SerializeField] Sprite _superPowerCookie;
    public Sprite SuperPowerCookie { get { return _superPowerCookie; } }

    [SerializeField] Sprite _cookie;
    public Sprite Cookie { get { return _cookie; } }

    [SerializeField] Sprite _runawayFruit;
    public Sprite RunawayFruit { get { return _runawayFruit; } }

    [SerializeField] Sprite _gaugeAndFruit;
    public Sprite GaugeAndFruit { get { return _gaugeAndFruit; } }

    [SerializeField] Sprite _ijikeTrainEmphasis;
    public Sprite IjikeTrainEmphasis { get { return _ijikeTrainEmphasis; } }

    [SerializeField] Sprite _ijikeTrain;
    public Sprite IjikeTrain { get { return _ijikeTrain; } }

    [SerializeField] Sprite _ijikeTrainFlash;
    public Sprite IjikeTrainFlash { get { return _ijikeTrainFlash; } }

    [SerializeField] Sprite _ijikeMinion;
    public Sprite IjikeMinion { get { return _ijikeMinion; } }

    [SerializeField] Sprite _runawayApple;
    public Sprite RunawayApple { get { return _runawayApple; } }

    [SerializeField] Sprite _pacmanSpark;
    public Sprite PacmanSpark { get { return _pacmanSpark; } }

    [SerializeField] Sprite _pacman1Up;
    public Sprite Pacman1UP { get { return _pacman1Up; } }

    [SerializeField] Sprite _pacmanLife;
    public Sprite PacmanLife { get { return _pacmanLife; } }

    [SerializeField] Sprite _cookieScore;
    public Sprite CookieScore { get { return _cookieScore; } }

    [SerializeField] Sprite _safeSpace;
    public Sprite SafeSpace { get { return _safeSpace; } }
        
    [SerializeField] Sprite _star;
    public Sprite Star { get { return _star; } }
        
    [SerializeField] Sprite _gaugePowerCookie;
    public Sprite GaugePowerCookie { get { return _gaugePowerCookie; } }

    [SerializeField] Sprite _gaugeAppleFull;
    public Sprite GaugeAppleFull { get { return _gaugeAppleFull; } }

    [SerializeField] Sprite _ghostRoute;
    public Sprite GhostRoute { get { return _ghostRoute; } }

    /// <summary>
    /// Returned the same way as the others; nothing here sets it automatically.
    /// </summary>
    [SerializeField] Sprite _emptyImage;
    public Sprite EmptyImage { get { return _emptyImage; } }
}
