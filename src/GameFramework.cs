/*
 * Runs one game session. GameFramework owns the map framework, the game state controller, the
 * object controller and factory, the ghost trains and the play info, and Update drives all of them
 * in a fixed order each frame. Events are posted with Notify as NotifyLabel values. They are
 * queued and handled at the start of the next Update by ProcessNotify, whose On* handlers change
 * GamePhase through SetPhase and so the active game state. Create* methods never add objects
 * directly: they queue add or move requests that PostUpdate applies after every controller has
 * updated, and only then are deletions run. Ghosts live either in a train's own controller or in
 * the main controller, so every ghost query and broadcast walks the trains first and then the main
 * list. The static Instance set by CreateInstance is how other code, and some methods here, reach
 * the framework.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PCE2;
using PCE2.Define;
using DORLABEX;
using UI;
using HumanInput;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;

/// <summary>
/// Only one instance is in use at a time: CreateInstance replaces _instance, and DeleteInstance
/// clears it. The framework is not itself a Unity component; its Update must be called by its owner
/// once per frame.
/// </summary>
public class GameFramework : GameFrameworkBase
{
    /// <summary>
    /// Kind of map change requested through SetRequestChangeMap. NONE means no change, and
    /// OnCharacterStartMoveMap treats NONE as a game start. The two OTHER_FLOOR values pick the
    /// MoveOtherMap message set and the two SAME_FLOOR values pick the MoveSameMap set. In
    /// ChangeNextMap, OTHER_FLOOR_REV plays StageUpdateL2 where OTHER_FLOOR plays StageUpdateL.
    /// </summary>
    public enum ChangeMapFlag
    {
        NONE = 0,
        SAME_FLOOR,
        OTHER_FLOOR,
        SAME_FLOOR_REV,
        OTHER_FLOOR_REV,
    }

    /// <summary>
    /// Stored with SetChangeOtherMapType and read back with GetChangeOtherMapType. ChangeNextMap
    /// resets it to TYPE_DEFAULT on every same-floor move; the other values are chosen by callers.
    /// </summary>
    public enum ChangeOtherMapType
    {
        NONE = 0,
        TYPE_DEFAULT,
        TYPE_LR,
        TYPE_UD,
    }

    /// <summary>
    /// Where MoveMinionsToOther inserts a minion in its target controller. In a TrainController the
    /// values are resolved against the index of the GhostLeader in the list. In any other
    /// controller they reduce to the front or the end of the list.
    /// </summary>
    public enum NewPosition
    {
        FIRST = 0,
        LAST,
        BEFORE_LEADER_FIRST,
        BEFORE_LEADER_LAST,
        AFTER_LEADER_FIRST,
        AFTER_LEADER_LAST,
    }

    /// <summary>
    /// SetWorldRotLoc matches the integer value of this enum against the _id field of the camera's
    /// slant table. SLANT3 and SLANT4 are the only values that also set the Z rotations for
    /// characters. NUM is a count and matches no table entry.
    /// </summary>
    public enum SlantType
    {
        SLANT0 = 0,
        SLANT1,
        SLANT2,
        SLANT3,
        SLANT4,
        NUM,
    }

    /// <summary>
    /// Maps each GamePhase to its per-frame update delegate and to the game state type that
    /// SetPhase hands to the state controller. It is built once in the constructor and searched
    /// linearly.
    /// </summary>
    private List<GamePhaseParam> _phaseParamList;
    /// <summary>
    /// Owning mode, set by SetModeGame. GetHudControll, OnLoadingComplete, OnSkinChangeComplete and
    /// OnGameOverEnd dereference it, so it must be set before those run.
    /// </summary>
    private ModeGame _parentMode;
    private MapFramework _mapFramework;
    /// <summary>
    /// Runs the active game state. SetPhase changes the state by type, and PreUpdate, ChangeNextMap
    /// and OnGamePlayEnd send notifications to the state when it is a StateGamePlaying.
    /// </summary>
    private GameStateController _gameStateController;
    /// <summary>
    /// Creates every game object by factory type. The map framework is given the same factory in
    /// the constructor.
    /// </summary>
    private GameObjectFactory _gameObjectFactory;
    /// <summary>
    /// Main object list. It holds the player character, the trains themselves, stray, sleeping,
    /// boss and item characters. A train's leader and minions are held in that train's own
    /// TrainController instead.
    /// </summary>
    private GameObjectController _gameObjectController;
    /// <summary>
    /// Trains created by CreateGhost. Each one holds its own TrainController with the leader ghost
    /// and its minions, which is why ghost searches loop over this list as well as the main
    /// controller.
    /// </summary>
    private List<TrainObject> _trainObjectList;
    /// <summary>
    /// Add requests queued by the Create* methods. ExecAddObjectToController applies them in
    /// PostUpdate and then clears the list, so a newly created object first updates on the frame
    /// after it is created.
    /// </summary>
    private List<AddRequestObjectToController> _addRequestedObjectList;
    /// <summary>
    /// Minion move requests queued by MoveMinionsToOtherController. They are applied in PostUpdate
    /// right after the queued adds, so a minion created and moved in the same frame is added before
    /// it is moved.
    /// </summary>
    private List<MoveRequestMinionsToController> _moveRequestedMinionsList;
    /// <summary>
    /// Handles the map break effect: it is activated by OnMapDestroyStart, ended by OnMapDestroyEnd
    /// and updated every frame.
    /// </summary>
    private BreakPartsController _breakPartsController;
    private GamePlayInfo _gamePlayInfo;
    private GamePlayInput _gamePlayInput;
    /// <summary>
    /// Current player character, set by CreatePacman or SetPacman. The field is typed as the base
    /// class, and callers cast it to PacmanCharacter when they need that type.
    /// </summary>
    private GameObjectBase _pacman;
    /// <summary>
    /// Entry of _phaseParamList for the current phase. The constructor calls SetPhase(INIT), so it
    /// is set before the first Update.
    /// </summary>
    private GamePhaseParam _curGamePhase;
    /// <summary>
    /// Events posted by Notify since the last ProcessNotify.
    /// </summary>
    private List<NotifyLabel> _notifyList;
    /// <summary>
    /// Events being handled in the current ProcessNotify. Events posted while it runs go to
    /// _notifyList and wait for the next frame.
    /// </summary>
    private List<NotifyLabel> _notifyProcList;
    /// <summary>
    /// True from OnCourceSelected until OnLoadingComplete, and again from OnNewSkinSelected until
    /// OnSkinChangeComplete.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Set once the first skin change has completed. After that, OnLoadingComplete no longer
    /// creates the player, ghosts and cameras, and CreatePacman sets up the model straight away.
    /// </summary>
    private bool _isFirstSetupComplete;
    private bool _isSkinChangeWorking;
    /// <summary>
    /// Live play flag. OnReadyGo sets it, and ProcessNotify clears it for any label that carries
    /// END_GAME_FLAG. It gates play updates, quest checks and map changes.
    /// </summary>
    private bool _isPlaying;
    /// <summary>
    /// Only stored and read back through SetUpdated and IsUpdated.
    /// </summary>
    private bool _isUpdated;
    /// <summary>
    /// NONE until OnGamePlayEnd records a result. A result other than NONE makes later end or
    /// boss-exit events return early, so the first end event decides the outcome.
    /// </summary>
    private GameResult _gameResult;
    /// <summary>
    /// Set to ENABLE_RETRY by some failure paths of OnGamePlayEnd. OnGameOverEnd restarts the game
    /// only when it has become RETRY_WORKING through SetRetryPhase.
    /// </summary>
    private RetryPhase _retryPhaseAfterGameEnd;
    /// <summary>
    /// Pending map change. SetRequestChangeMap writes it, and PostUpdate applies it only while
    /// _isPlaying is true, then resets the flag to NONE.
    /// </summary>
    private ChangeMapFlag _requestChangeMapFlag;
    /// <summary>
    /// Step count of the pending map change. PostUpdate does not reset it: OnMoveMapComplete still
    /// needs it to find the map that was left, and sets it to 0 afterwards.
    /// </summary>
    private int _requestChangeMapDiff;
    private ChangeOtherMapType _chageOtherMapType;
    /// <summary>
    /// Index chosen by SetSerialEatId as the remainder of the play timer divided by the length of a
    /// serial-eat table, so it always falls inside that table.
    /// </summary>
    private int _serialEatId;
    private bool _isBgmPaused;
    /// <summary>
    /// Ghost movement sound now playing. UpdateGhostSound compares it with _nextGhostMoveSETag and
    /// restarts the sound only when the two differ.
    /// </summary>
    private SETagEnum.SETag _currGhostMoveSETag;
    private SETagEnum.SETag _nextGhostMoveSETag;
    /// <summary>
    /// Handle of the looping ghost movement sound. Every stop site sets handle to -1 so that the
    /// handle &gt; 0 checks do not stop it twice.
    /// </summary>
    private SoundManager.SEHandle _ghostMoveSEHandle;
    /// <summary>
    /// Current camera slant, set by SetSlantType, which also recomputes every derived field below.
    /// </summary>
    private SlantType _slantType;
    /// <summary>
    /// _worldLocation and _worldRotation come from the matching slant entry. CalcSlantPos rotates a
    /// map position by _worldRotation and then adds _worldLocation.
    /// </summary>
    private Vector3 _worldLocation;
    private Vector3 _worldRotation;
    /// <summary>
    /// Character Z rotations stay 0 except for SLANT3 and SLANT4; SetWorldRotLoc resets them on
    /// every call.
    /// </summary>
    private float _slantCharaRotX;
    private float _slantCharaRotZ;
    private float _slantPacmaniaRotZ;
    private Vector3 _addMazeLightAngle;
    /// <summary>
    /// Only stored and read back; the camera code that reads it is elsewhere.
    /// </summary>
    private float _disablePerspectiveCameraSizeRate;
    private SlantData _curSlantData;
    private SerialEatUtil _serialEatUtil;
    /// <summary>
    /// Quit handshake. _isRequestQuit is set by SetRequestQuit or a QUIT_GAME event. _isEnableQuit
    /// is raised at points where the session can stop, and OnNewSkinSelected lowers it during a
    /// skin change. Once both are true, Update sets _isQuitComplete and does nothing else.
    /// </summary>
    private bool _isRequestQuit;
    private bool _isQuitComplete;
    private bool _isEnableQuit;
    /// <summary>
    /// True from OnPlayStart until the game ends or a boss exit starts.
    /// </summary>
    private bool _isEnablePause;
    /// <summary>
    /// Set when a demo replay should stop: by time, by a button, or by any game end.
    /// UpdateDemoReplay stops working once it is set.
    /// </summary>
    private bool _isDemoPlayEnd;
    /// <summary>
    /// BGM start sequence. OnReadyGo sets WAIT and starts _bgmTimer with the course's BGM delay,
    /// and UpdateBgm starts the BGM when the timer stops.
    /// </summary>
    private BGMStatus _bgmStat;
    private CountTimer _bgmTimer;
    /// <summary>
    /// Upper bound in seconds of the random wait between new fireworks while the clear fireworks
    /// run.
    /// </summary>
    private readonly float FIREWORKS_INTERVAL_MAX = 1.0f;
    /// <summary>
    /// Turned on by StartAdvClearFireworks and off by EndAdvClearFireworks. UpdateEffect only
    /// advances fireworks while it is on.
    /// </summary>
    private bool _bAdvFireworksAcrive;
    /// <summary>
    /// Live fireworks shells. UpdateEffect removes each shell once its lifetime is spent.
    /// </summary>
    private List<FireworksBullet> _fireworksList = new List<FireworksBullet>();
    /// <summary>
    /// Countdown in seconds until UpdateEffect launches the next random shell.
    /// </summary>
    private float _fireworksTimer;

    public static GameFramework Instance	{ get { return _instance; } }

    /// <summary>
    /// Set for as long as BlinkButtonGuideOK waits for the OK guide to be confirmed.
    /// </summary>
    public bool IsButtonBlink { get; set; }

    /// <summary>
    /// Cast of the stored player object. It returns null when no player is set.
    /// </summary>
    public PacmanCharacter GetCurrentPacmanChara()
    {
        return (PacmanCharacter)_pacman;
    }

    public bool IsPacmanDuringSerialEat3D()
    {
        // When there is no player, kNone is used, so the method returns false.
        PacmanState pacmanState = this.GetCurrentPacmanChara() != null ? this.GetCurrentPacmanChara().CurrState : PacmanState.kNone;
        switch (pacmanState)
        {
            case PacmanState.kSerialEat3D:
            case PacmanState.kSerialEat3DSp:
                return true;
		}
        return false;

    }

    /// <summary>
    /// Tells every ghost, in the trains and in the main list, that the player died, and passes the
    /// wait time before they react. The wait time is _pacmanDeadPreTime + 4, plus the death
    /// animation and game-over post times when Zanki is at most 1. For example, pre-time 60,
    /// animation 90 and post-time 30 give 64, or 184 on the last life.
    /// </summary>
    public void PacmanDead()
    {
        GameTuningParam tuning = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        int waitTime = tuning._pacmanDeadPreTime + 4; 
        if (_gamePlayInfo.Zanki <= 1)
        {
            waitTime += tuning._pacmanDeadAnimTime + tuning._pacmanGameOverDeadPostTime;
        }
        

        // Each train's anger ends before its ghosts are notified.
        foreach (TrainObject train in _trainObjectList)
        {
            train.StopAngry();
            foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
            {
                GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost == null)
                {
                    continue;
                }
                ghost.Notify(NotifyMessage.PacmanDead,waitTime);
            }
        }

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;
            if (ghost == null)
            {
                continue;
            }
            ghost.Notify(NotifyMessage.PacmanDead, waitTime);
        }
    }

    /// <summary>
    /// Trains are checked first in list order, and the first train that reports a ghost wins. Loose
    /// ghosts in the main list are searched only when no train has one.
    /// </summary>
    public GhostCharacterBase FindTopPriorityGhostInNest()
    {
        GhostCharacterBase retGhost = null;
        foreach (TrainObject train in _trainObjectList)
        {
            retGhost = train.GetTopPriorityInNest();
            if (retGhost != null)
            {
                break;
            }
        }

        if (retGhost == null)
        {
            FindTopPriorityGhostInNest(_gameObjectController.GetGameObjectList(),ref retGhost);
        }

        return retGhost;
    }

    /// <summary>
    /// Scans objList for leaders, minions or strays that are in the nest loop or nest exit state,
    /// and refines retGhost in place. Passing a non-null retGhost makes it the starting pick.
    /// </summary>
    public void FindTopPriorityGhostInNest(List<GameObjectBase> objList, ref GhostCharacterBase retGhost)
    {
        foreach (GameObjectBase o in objList)
        {
            if (o.GetObjType() != Define.ObjType.GhostLeader &&
                o.GetObjType() != Define.ObjType.Minions &&
                o.GetObjType() != Define.ObjType.Stray)
            {
                continue;
            }

            GhostCharacterBase ghost = (GhostCharacterBase)o;


            if (ghost.CurrState != GhostState.kNestLoop &&
                ghost.CurrState != GhostState.kNestExit)
            {
                continue;
            }

            // A ghost leaving the nest replaces any pick so far. A later ghost with a higher nest
            // count, or a frightened one whatever its count, can still replace it.
            if (retGhost == null || 
                ghost.CurrState == GhostState.kNestExit)
            {
                retGhost = ghost;
            }
            else if (retGhost.NestCnt.GetTime() < ghost.NestCnt.GetTime() || ghost.IsIjike())
            {
                retGhost = ghost;
            }
        }
    }





    /// <summary>
    /// Refills ghostList with every ghost whose CheckHitRange passes, first from each train and
    /// then from the main list. A null list is left untouched. Note the parameter order: this
    /// overload takes range before rangeType, and the private one takes them the other way round.
    /// </summary>
    public void GetRangeGhostList(ref List<GhostCharacterBase> ghostList,Vector3 pos,float range = -1.0f,CharacterObject.HitRangeType rangeType = CharacterObject.HitRangeType.None,bool is3D = false)
    {
        if (ghostList == null)
        {
            return;
        }

        ghostList.Clear();




        for (int i = 0; i < _trainObjectList.Count; i++)
        {
            TrainObject train = _trainObjectList[i];
            GetRangeGhostList(ref ghostList, train.GetTrainController().GetGameObjectList(), pos, rangeType,range,is3D);
        }

        GetRangeGhostList(ref ghostList, _gameObjectController.GetGameObjectList(),pos, rangeType, range,is3D);
    }

    /// <summary>
    /// Appends matches to outGhostList without clearing it, so the results of several calls build
    /// up in one list.
    /// </summary>
    private void GetRangeGhostList(ref List<GhostCharacterBase> outGhostList, List<GameObjectBase> inObjList, Vector3 pos, CharacterObject.HitRangeType rangeType,float range,bool is3D)
    {
        if (outGhostList == null)
        {
            return;
        }
        
        for (int i = 0; i < inObjList.Count; i++)
        {
            GhostCharacterBase ghost = inObjList[i] as GhostCharacterBase;
            if (ghost == null)
            {
                continue;
            }

            if (ghost.CheckHitRange(pos, rangeType,range,is3D))
            {
                // Leaders go to the front and others to the back. With several leaders in range,
                // the leader found last ends up first.
                if (ghost.GetObjType() == Define.ObjType.GhostLeader)
                {
                    outGhostList.Insert(0,ghost);
                }
                else
                {
                    outGhostList.Add(ghost);
                }
            }
        }
    }

    /// <summary>
    /// Finds the ghost of colType nearest to pos across all trains and the main list. One shared
    /// minDist carries across every call, so the result is the overall nearest. When no ghost of
    /// that color is found, the result is the first non-null train leader, whatever its color, or
    /// null when there are no trains.
    /// </summary>
    public GhostCharacterBase FindNearestGhost(Vector3 pos,GhostCharacterBase.ColorType colType)
    {
        GhostCharacterBase nearGhost = null;
        float minDist = float.MaxValue;
        foreach (TrainObject train in _trainObjectList)
        {
            // The leader set here is only a fallback, and is kept only if no matching ghost is
            // closer.
            if (nearGhost == null)
            {
                nearGhost = train.GetGhostLeader();
            }

            // Each call returns a ghost only when it beats the best distance so far, or null
            // otherwise. nearGhost is therefore replaced only when a closer ghost is found.
            GhostCharacterBase trainGhost = FindNearestGhost(ref minDist, train.GetTrainController().GetGameObjectList(), pos,colType);
            if (trainGhost != null)
            {
                nearGhost = trainGhost;
            }
        }
        GhostCharacterBase freeGhost = FindNearestGhost(ref minDist, _gameObjectController.GetGameObjectList(), pos,colType);
        if (freeGhost != null)
        {
            nearGhost = freeGhost;
        }

        return nearGhost;
    }

    /// <summary>
    /// Returns the ghost of colType that is nearer than the incoming minDist, and lowers minDist to
    /// its distance. With the strict less-than, a ghost at exactly the same distance as the current
    /// best does not replace it.
    /// </summary>
    private GhostCharacterBase FindNearestGhost(ref float minDist,List<GameObjectBase> objList,Vector3 pos, GhostCharacterBase.ColorType colType)
    {
        GhostCharacterBase retGhost = null;

        foreach (GameObjectBase o in objList)
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;

            if (ghost == null)
            {
                continue;
            }

            if (ghost.GetColorType() != colType)
            {
                continue;
            }

            // Full 3D distance, including any difference in Z.
            float currDist = (ghost.Pos - pos).magnitude;
            if (currDist < minDist)
            {
                minDist = currDist;
                retGhost = ghost;
            }

        }

        return retGhost;
    }



    /// <summary>
    /// Looks only in the main list, because strays never join a train. When incExit is false,
    /// strays in their exit state are skipped.
    /// </summary>
    public GhostStrayCharacter[] FindStrayGhostByColType(GhostCharacterBase.ColorType colType, bool incExit = true)
    {
        List<GhostStrayCharacter> list = new List<GhostStrayCharacter>();

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostStrayCharacter ghost = o as GhostStrayCharacter;
            if (ghost == null)
            {
                continue;
            }

            if (ghost.GetColorType() != colType)
            {
                continue;
            }

            if (!incExit && ghost.IsExitState())
            {
                continue;
            }

            list.Add(ghost);
        }

        return list.ToArray();
    }

    /// <summary>
    /// The color is that of the train's leader. Trains with no leader are skipped, and exiting
    /// leaders are skipped when incExit is false.
    /// </summary>
    public TrainObject[] FindTrainByColType(GhostCharacterBase.ColorType colType, bool incExit = true)
    {
        List<TrainObject> list = new List<TrainObject>();

        foreach (TrainObject o in _trainObjectList)
        {
            if (o.GetGhostLeader() == null)
            {
                continue;
            }

            if (o.GetGhostLeader().GetColorType() != colType)
            {
                continue;
            }

            if (!incExit && o.GetGhostLeader().IsExitState())
            {
                continue;
            }

            list.Add(o);
        }

        return list.ToArray();
    }


    /// <summary>
    /// Picks the train that a ghost of colType should merge into. A train qualifies when its leader
    /// is present, not exiting, allows merging, has a different color and, if isInField is set, has
    /// the InField state attribute. Among those, the one with the fewest ghosts that is not yet
    /// full is chosen. For example, trains with counts 3/4, 2/2 and 5/8 give the 3/4 train, because
    /// the 2/2 train is full. The result is null when none qualifies.
    /// </summary>
    public TrainObject FindMergeTrain(GhostCharacterBase.ColorType colType, bool isInField = false)
    {
        TrainObject train = null;
        int minGhostNum = int.MaxValue;
        foreach (TrainObject o in _trainObjectList)
        {
            GhostLeaderCharacter leader = o.GetGhostLeader();
            if (leader == null)
            {
                continue;
            }

            if (leader.IsExitState())
            {
                continue;
            }

            if (!leader.IsEnableMerge())
            {
                continue;
            }

            if (leader.GetColorType() == colType)
            {
                continue;
            }


            if (isInField && !leader.StateCtrl.CheckStateAttr(GSAtr.InField))
            {
                continue;
            }


            int num = o.GetTrainGhostNum();
            // With the strict less-than, the first train in the list wins a tie.
            if (num < minGhostNum)
            {
                if (num < o.GetTrainGhostMaxNum())
                {
                    minGhostNum = num;
                    train = o;
                }
            }

        }

        return train;
    }

    /// <summary>
    /// Counts trains that FindMergeTrain could consider for any color, applying the same leader
    /// checks but no color or fullness test.
    /// </summary>
    public int GetMergeTrainNum(bool isInField = false)
    {
        int num = 0;
        foreach (TrainObject o in _trainObjectList)
        {
            GhostLeaderCharacter leader = o.GetGhostLeader();
            if (leader == null)
            {
                continue;
            }

            if (leader.IsExitState())
            {
                continue;
            }

            if (!leader.IsEnableMerge())
            {
                continue;
            }


            if (isInField && !leader.StateCtrl.CheckStateAttr(GSAtr.InField))
            {
                continue;
            }

            num++;
        }

        return num;
    }

    /// <summary>
    /// Finds a visible boss minion in kBossExit state. With trainIdx below 0, the first such minion
    /// is returned. Otherwise only minions whose GetTrainIndex(trainCount) equals trainIdx count:
    /// an exact trainGhostIdx match is returned at once, and failing that the one with the lowest
    /// train ghost index. For example, indexes 2, 0 and 3 with trainGhostIdx -1 give the minion at
    /// index 0.
    /// </summary>
    public BossMinionsCharacter FindEatTargetMinionTrain(int trainIdx, int trainCount, int trainGhostIdx = -1)
    {
        BossMinionsCharacter retChr = null;
        // It holds the smallest train ghost index found so far, not a nest count.
        int minNestCnt = int.MaxValue;
        
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            BossMinionsCharacter chr = o as BossMinionsCharacter;
            if (chr == null)
            {
                continue;
            }

            if (!chr.IsShowModel)
            {
                continue;
            }

            if (chr.CurrState != BossState.kBossExit)
            {
                continue;
            }

            if (trainIdx >= 0 && chr.GetTrainIndex(trainCount) != trainIdx)
            {
                continue;
            }

            if (trainIdx < 0)
            {
                return chr;
            }

            int ghostIdx = chr.GetTrainGhostIndex(trainCount);
            // When trainGhostIdx is set but nothing matches it, the loop still keeps the lowest
            // index, so the fallback pick is returned.
            if (trainGhostIdx >= 0)
            {
                if (ghostIdx == trainGhostIdx)
                {
                    return chr;
                }
            }
            
            if (ghostIdx < minNestCnt)
            {
                retChr = chr;
                minNestCnt = ghostIdx;
            }
        }


        return retChr;
    }

    public int GetInFieldTrainNum()
    {
        int num = 0;
        foreach (TrainObject o in _trainObjectList)
        {
            if (o.IsInField())
            {
                num++;
            }
        }
        return num;
    }
  
    /// <summary>
    /// Counts trains that have at least one eatable ghost, not the ghosts themselves.
    /// </summary>
    public int GetEatableTrainNum()
    {
        int num = 0;
        foreach (TrainObject o in _trainObjectList)
        {
            if (o.GetEatableGhostNum() > 0)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Counts strays in the main list for which IsEatable(true) holds.
    /// </summary>
    public int GetEatableStrayGhostNum()
    {
        int num = 0;
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostStrayCharacter ghost = o as GhostStrayCharacter;
            if (ghost == null)
            {
                continue;
            }

            if (ghost.IsEatable(true))
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts main-list objects of type Sleep.
    /// </summary>
    public int GetSleepGhostNum()
    {
        int num = 0;
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            if (o.GetObjType() == ObjType.Sleep)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Creates a minion in the leader's color and sends it into trainObj at trainPos. CreateMinions
    /// queues an add to the main list and the move is queued after it; PostUpdate applies adds
    /// before moves, so the minion lands in the main list first and then in the train on the same
    /// frame. Position, direction and next state are set on the object right away.
    /// </summary>
    public void AddMinionsToTrain(TrainObject trainObj,Vector3 pos,NewPosition trainPos,GhostState startState)
    {
        GhostLeaderCharacter ghost = trainObj.GetGhostLeader();
        // Without a leader the minion's color is unknown, so nothing is created.
        if (ghost == null)
        {
            return;
        }

        MinionsCharacter minions = CreateMinions(ghost.GetColorType());
        if (minions != null)
        {
            MoveMinionsToOtherController(minions, trainObj.GetTrainController(), trainPos);
            minions.Pos = pos;
            minions.CurrDir = Direction.DIR.NOTHING;
            minions.StateCtrl.SetNextState(startState);
        }
    }

    /// <summary>
    /// Queues num spawns on every train and leaves the spawning itself to each train.
    /// </summary>
    public void SpawnMinionForAllTrain(int num = 1)
    {
        foreach (TrainObject t in _trainObjectList)
        {
            t.AddSpawnMinions(num);
        }
    }

    #region デバッグ

    /// <summary>
    /// Adds at most one train: the first color in the table that has no train yet. Its leader
    /// starts in the nest loop and is marked as newly added.
    /// </summary>
    public void DebugAddTrain()
    {

        GhostCharacterBase.ColorType[] colTypeTbl = 
        {
            GhostCharacterBase.ColorType.kAkabei,
            GhostCharacterBase.ColorType.kPinky,
            GhostCharacterBase.ColorType.kAosuke,
            GhostCharacterBase.ColorType.kGuzuta,
        };

        for (int i = 0; i < colTypeTbl.Length; i++)
        {
            TrainObject[] trains = FindTrainByColType(colTypeTbl[i]);

            if (trains.Length <= 0)
            {
                GhostLeaderCharacter newGhost = CreateGhost(colTypeTbl[i]);
                newGhost.SetCauseOfNest(GhostCharacterBase.CauseNest.kAddNewGhost);
                newGhost.StateCtrl.SetNextState(GhostState.kNestLoop);
                break;
            }
        }
    }

    /// <summary>
    /// Requests deletion of every train and every stray. Train members are not deleted here.
    /// </summary>
    public void DebugDeleteTrain()
    {
        foreach (TrainObject train in _trainObjectList)
        {
            train.RequestDelete();
        }

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;
            if (ghost == null || ghost.GetObjType() != ObjType.Stray)
            {
                continue;
            }

            ghost.RequestDelete();
        }
    }



    /// <summary>
    /// Requests deletion of every minion, both inside trains and loose in the main list.
    /// </summary>
    public void DebugDeleteMinions()
    {
        foreach (TrainObject train in _trainObjectList)
        {
            foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
            {
                GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost == null || ghost.GetObjType() != ObjType.Minions)
                {
                    continue;
                }

                ghost.RequestDelete();
            }
        }

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;
            if(ghost == null || ghost.GetObjType() != ObjType.Minions)
            {
                continue;
            }

            ghost.RequestDelete();
        }
    }
    #endregion


    /// <summary>
    /// Freezes every ghost except excludeGhost, in trains and in the main list, and passes the eat
    /// position and current map to FreezeByEat. Nothing happens without a current map or with
    /// freezeTime at or below 0.
    /// </summary>
    public void FreezeGhost(int freezeTime, Vector3 eatPos, GhostCharacterBase excludeGhost)
    {
        MapObject mapObj = GetCurrentMapObj();
        if (mapObj == null) return;
        if (freezeTime <= 0) return;
        foreach (TrainObject train in _trainObjectList)
        {
            foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
            {
				GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost == null)
                {
                    continue;
                }
                if (ghost == excludeGhost)
                {
                    continue;
                }

                ghost.FreezeByEat(freezeTime, eatPos, mapObj);
            }
        }
        
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;
            if (ghost == null)
            {
                continue;
            }
            if (ghost == excludeGhost)
            {
                continue;
            }
            ghost.FreezeByEat(freezeTime, eatPos, mapObj);
        }
    }

    /// <summary>
    /// Only sleeping ghosts in the main list receive the wake-up message.
    /// </summary>
    public void ForceWakeupSleepGhost()
    {
        foreach (GameObjectBase g in _gameObjectController.GetGameObjectList())
        {
            GhostSleepCharacter sleep = g as GhostSleepCharacter;
            if (sleep == null)
            {
                continue;
            }

            sleep.Notify(NotifyMessage.ForceWakeup);
        }
    }

    public void ForceBlowoutSleepGhost()
    {
        foreach (GameObjectBase g in _gameObjectController.GetGameObjectList())
        {
            GhostSleepCharacter sleep = g as GhostSleepCharacter;
            if (sleep == null)
            {
                continue;
            }

            sleep.Notify(NotifyMessage.ForceBlowout);
        }
    }

    /// <summary>
    /// Makes every train with a non-exiting leader angry. The shared anger sound plays once, and
    /// only when at least one train was changed.
    /// </summary>
    public void ForceAngryTrain()
    {
        bool isAngry = false;
        foreach (TrainObject train in _trainObjectList)
        {
            if (train.GetGhostLeader() == null)
            {
                continue;
            }

            if (train.GetGhostLeader().IsExitState())
            {
                continue;
            }

            train.ToAngry(true);
            isAngry = true;
        }

        if (isAngry)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Ikari_All);
        }
    }

    /// <summary>
    /// Shortens the anger of every angry train other than exclusion. The tuning value is a
    /// percentage and is turned into a fraction, so 30 becomes 0.3. Nothing happens when the ghost
    /// tuning is missing.
    /// </summary>
    public void ShorteningOtherTrainAngryTime(TrainObject exclusion)
    {
        if (GetGamePlayInfo().GetTuningParamGhost() == null)
        {
            return;
        }

        float shorteningRate = GetGamePlayInfo().GetTuningParamGhost()._angryOtherGhostShorteningRate * 0.01f;
        
        foreach (TrainObject train in _trainObjectList)
        {
            if (train == exclusion)
            {
                continue;
            }
            
            if (!train.IsAngry())
            {
                continue;
            }

            train.ShorteningAngryTime(shorteningRate);
        }

    }



    #region キャラクター検索
    /// <summary>
    /// Refills outCharaList with main-list characters of objType near pos. The distance is measured
    /// in X and Y only. When is3D is set, the signed value pos.z minus chara.z must also be at most
    /// range, so a character at z 2 seen from z 0 gives -2 and passes. A negative range accepts
    /// every character of the type. A null list is left untouched.
    /// </summary>
    public void GetRangeCharaList(ref List<CharacterObject> outCharaList, Define.ObjType objType, Vector3 pos,float range,bool is3D = true)
    {
        if (outCharaList == null)
        {
            return;
        }

        outCharaList.Clear();

        foreach (GameObjectBase obj in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = obj as CharacterObject;
            if (chara == null)
            {
                continue;
            }

            if (chara.GetObjType() != objType)
            {
                continue;
            }

            Vector3 vec = pos - chara.Pos;
            float zDist = vec.z;
            vec.z = 0.0f;
            if (range < 0 || (vec.magnitude <= range && (!is3D || (is3D && zDist <= range))))
            {
                outCharaList.Add(chara);
            }
        }
    }
    #endregion
    #region ボスデモ制御


    /// <summary>
    /// Broadcasts a boss-appearance demo message to every character in the trains and in the main
    /// list.
    /// </summary>
    public void NotifyBossAppearMsg(NotifyMessageBossAppear msg,int param = 0)
    {
        foreach (TrainObject train in _trainObjectList)
        {
            foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
            {
                CharacterObject chara = o as CharacterObject;
                if (chara == null)
                {
                    continue;
                }

                chara.NotifyBossDemo(msg,param);
            }
        }

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara == null)
            {
                continue;
            }

            chara.NotifyBossDemo(msg,param);
        }
    }
    
    /// <summary>
    /// Broadcasts a boss-exit demo message in the same way as NotifyBossAppearMsg, and also stops
    /// the ghost movement sound.
    /// </summary>
    public void NotifyBossExitMsg(NotifyMessageBossExit msg,int param = 0)
    {
        foreach (TrainObject train in _trainObjectList)
        {
            foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
            {
                CharacterObject chara = o as CharacterObject;
                if (chara == null)
                {
                    continue;
                }

                chara.NotifyBossDemo(msg,param);
            }
        }

        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara == null)
            {
                continue;
            }

            chara.NotifyBossDemo(msg,param);
        }

        // ゴースト移動音停止
        if (_ghostMoveSEHandle.handle > 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ghostMoveSEHandle);
            _ghostMoveSEHandle.handle = -1;
        }
    }

    /// <summary>
    /// Answers true when there is no player, so the demo never waits on a missing player.
    /// </summary>
    public bool IsEndBossDemo()
    {
        bool ret = true;
        PacmanCharacter chara = GetCurrentPacmanChara();
        if (chara != null)
        {
            ret = chara.StateCtrl.IsCompleteBossDemo();
        }
        return ret;
    }

    /// <summary>
    /// Each of these boss demo queries answers true when no boss exists, so the callers continue as
    /// if the demo allowed it.
    /// </summary>
    public bool IsEnableMoveMapInBossDemo()
    {
        bool ret = true;
        BossCharacter boss = this.GetBossCharacter();
        if (boss != null)
        {
            ret = boss.StateCtrl.IsEnableMoveMap();
        }

        return ret;
    }

    public bool IsEnableShowReadyGoInBossDemo(bool isGo = false)
    {
        bool ret = true;
        BossCharacter boss = this.GetBossCharacter();
        if (boss != null)
        {
            ret = boss.StateCtrl.IsEnableShowReadyGo(isGo);
        }

        return ret;
    }
    
    public bool IsEnableSkipBossDemo()
    {
        bool ret = true;
        BossCharacter boss = this.GetBossCharacter();
        if (boss != null)
        {
            ret = boss.StateCtrl.IsEnableBossDemoSkip();
        }

        return ret;
    }

    /// <summary>
    /// Returns the first main-list object of type Boss. If that object is not a BossCharacter, the
    /// as-cast gives null.
    /// </summary>
    public BossCharacter GetBossCharacter()
    {
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara == null)
            {
                continue;
            }
            if (chara.GetObjType() != Define.ObjType.Boss)
            {
                continue;
            }

            return chara as BossCharacter;
        }

        return null;
    }


    // 置かれていたり、取れるアイテムを表示しないようにする
    public void HideItemCharacters()
    {
        // Removes pickups by requesting deletion of each MoveItem character. Deletion takes effect
        // in PostUpdate.
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara == null)
            {
                continue;
            }

            if (chara.GetObjType() != Define.ObjType.MoveItem)
            {
                continue;
            }

            chara.RequestDelete();
        }
    }

    #endregion 


    #region Notifyまとめ

   

    /// <summary>
    /// Sends msg to every character in objList. ObjType.None turns the type filter off.
    /// </summary>
    private void NotifyCharacters(List<GameObjectBase> objList,Define.ObjType objType ,NotifyMessage msg, int param = 0)
    {
        foreach (GameObjectBase o in objList)
        {
            CharacterObject chara = o as CharacterObject;
            if (chara == null)
            {
                continue;
            }

            if(objType != Define.ObjType.None)
            {
                if (chara.GetObjType() != objType)
                {
                    continue;
                }
            }

            
            chara.Notify(msg, param);
        }
    }

    /// <summary>
    /// Only ghost characters receive the message; other objects in the list are skipped.
    /// </summary>
    private void NotifyGhostCharacters(List<GameObjectBase> objList, NotifyMessage msg, int param = 0)
    {
        foreach (GameObjectBase o in objList)
        {
            GhostCharacterBase ghost = o as GhostCharacterBase;
            if (ghost == null)
            {
                continue;
            }

            ghost.Notify(msg, param);
        }
    }

    /// <summary>
    /// Sends msg to the ghosts in every train, the ghosts in the main list and the player, then to
    /// main-list characters of type Boss, BossMinions, OneUp and Bomb in that order. A main-list
    /// character that matches more than one of these passes receives the message more than once.
    /// </summary>
    private void NotifyAllCharacters(NotifyMessage msg, int param = 0)
    {
        foreach (TrainObject train in _trainObjectList)
        {
            NotifyGhostCharacters(train.GetTrainController().GetGameObjectList(), msg, param);
        }

        NotifyGhostCharacters(_gameObjectController.GetGameObjectList(), msg, param);

        PacmanCharacter pacman = _pacman as PacmanCharacter;
        if (pacman != null)
        {
            pacman.Notify(msg,param);
        }

        NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.Boss, msg, param);
        NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.BossMinions, msg, param);
        NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.OneUp, msg, param);
        NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.Bomb, msg, param);
    }

    /// <summary>
    /// ゲーム中の各キャラクターにゲーム開始準備をすることを通知する
    /// </summary>
    public void OnCharacterWaitStart()
    {
        // Handled for SETTING_START, so characters move to their wait state before play begins.
        NotifyAllCharacters(NotifyMessage.GameWait);
    }
    
    /// <summary>
    /// ゲーム中の各キャラクターにゲーム終了を通知する
    /// </summary>
    public void OnCharacterEndPlay(NotifyLabel notifyLabel)
    {
        // A boss destruction sends only Destruction. A mission accomplished sends GameEnd and then
        // GameClear. Every other end sends GameEnd alone.
        if (notifyLabel == NotifyLabel.DESTRUCTION_BY_BOSS)
        {
            NotifyAllCharacters(NotifyMessage.Destruction);
        }
        else if (notifyLabel == NotifyLabel.MISSION_ACCOMPLISHED)
        {
            NotifyAllCharacters(NotifyMessage.GameEnd);
            NotifyAllCharacters(NotifyMessage.GameClear);
        }
        else
        {
            NotifyAllCharacters(NotifyMessage.GameEnd);
        }

        // ゴースト移動音停止
        if (_ghostMoveSEHandle.handle > 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ghostMoveSEHandle);
            _ghostMoveSEHandle.handle = -1;
        }
    }

    /// <summary>
    /// ゲーム中の各キャラクターに面移動開始準備をすることを通知する
    /// </summary>
    public void OnCharacterStartMoveMap(ChangeMapFlag changeMapFlag)
    {
        // Reshapes the ghost set for a map change, or for the game start when the flag is NONE.
        // Colors are taken in table order: the first trainGhostNum become trains, the next
        // strayGhostNum become strays, and the rest are removed. For example, 2 trains and 1 stray
        // give Akabei and Pinky as trains, Aosuke as a stray, and Guzuta removed. Exiting trains
        // and strays are ignored throughout.
        GameTuningParamMap tuningParamMap = _gamePlayInfo.GetTuningParamMap(-1);

        int trainGhostNum = tuningParamMap.GetTrainNum();
        int strayGhostNum = tuningParamMap.strayGhostNum;

        GhostCharacterBase.ColorType[] colTypeTbl = 
        {
            GhostCharacterBase.ColorType.kAkabei,
            GhostCharacterBase.ColorType.kPinky,
            GhostCharacterBase.ColorType.kAosuke,
            GhostCharacterBase.ColorType.kGuzuta,
        };


        // These stay None when the flag is NONE, and every use below is guarded so that they are
        // never sent in that case.
        NotifyMessage moveMapTrain = NotifyMessage.None;
        NotifyMessage delMapTrain = NotifyMessage.None;
        NotifyMessage addMapTrain = NotifyMessage.None;
        
        if (changeMapFlag == ChangeMapFlag.OTHER_FLOOR
            || changeMapFlag == ChangeMapFlag.OTHER_FLOOR_REV)
        {
            moveMapTrain = NotifyMessage.MoveOtherMap;
            delMapTrain = NotifyMessage.MoveOtherMapDel;
            addMapTrain = NotifyMessage.MoveOtherMapAdd;
        }
        else if (changeMapFlag == ChangeMapFlag.SAME_FLOOR
            || changeMapFlag == ChangeMapFlag.SAME_FLOOR_REV)
        {
            moveMapTrain = NotifyMessage.MoveSameMap;
            delMapTrain = NotifyMessage.MoveSameMapDel;
            addMapTrain = NotifyMessage.MoveSameMapAdd;
        }

        for (int i = 0; i < colTypeTbl.Length; i++)
        {
            TrainObject[] trains = FindTrainByColType(colTypeTbl[i],false);
            GhostStrayCharacter[] strays = FindStrayGhostByColType(colTypeTbl[i],false);

            // This color should be a train. Existing trains stop being angry and either move with
            // the map or wait. A missing train is created and told to appear or to wait.
            if (i < trainGhostNum)
            {
                if (trains.Length > 0)
                {
                    foreach (TrainObject train in trains)
                    {
                        train.StopAngry();

                        if (changeMapFlag != ChangeMapFlag.NONE)
                        {
                            NotifyGhostCharacters(train.GetTrainController().GetGameObjectList(), moveMapTrain, 0);// 面が変わるよ
                        }
                        else
						{
							NotifyGhostCharacters(train.GetTrainController().GetGameObjectList(), NotifyMessage.GameWait, 0);// 待機状態になるはず
						}
                    }
                }
                else
                {
                    GhostLeaderCharacter newGhost = CreateGhost(colTypeTbl[i]);
                    newGhost.SetCauseOfNest(GhostCharacterBase.CauseNest.kAddNewGhost);

                    if (changeMapFlag != ChangeMapFlag.NONE)
                    {
                        newGhost.Notify(addMapTrain, 0);
                    }
                    else
					{
						newGhost.Notify(NotifyMessage.GameWait, 0);
					}
                }

                // A stray of a color that is now a train is told to leave on a map change. At game
                // start it is left as it is.
                foreach(GhostStrayCharacter stray in strays)
                {
                    if (changeMapFlag != ChangeMapFlag.NONE)
                    {
                        stray.Notify(delMapTrain, 0);
                    }
                }
            }
            else
            {
                // This color should not be a train. On a map change its train is told to leave; at
                // game start the train is deleted outright.
                foreach (TrainObject train in trains)
                {
                    if (changeMapFlag != ChangeMapFlag.NONE)
                    {
                        NotifyGhostCharacters(train.GetTrainController().GetGameObjectList(), delMapTrain, 0);
                    }
                    else
                    {
                        DeleteTrainObj(train);
                    }
                }

                // This color should be a stray. Existing strays follow the map change, and a
                // missing one is created.
                if (i < trainGhostNum + strayGhostNum)
                {
                    if (strays.Length > 0)
                    {
                        if (changeMapFlag != ChangeMapFlag.NONE)
                        {
                            foreach (GhostStrayCharacter stray in strays)
                            {
                                stray.Notify(moveMapTrain, 0);// 面が変わるよ
                            }
                        }
                    }
                    else
                    {
                        GhostStrayCharacter newGhost = CreateStrayGhost(colTypeTbl[i]);

                        if (changeMapFlag != ChangeMapFlag.NONE)
                        {
                            newGhost.Notify(addMapTrain, 0);
                        }
                        else
						{
							newGhost.Notify(NotifyMessage.GameWait, 0);
						}
                    }
                }
                else
                {
                    // This color is beyond both counts, so its strays leave on a map change.
                    foreach (GhostStrayCharacter stray in strays)
                    {
                        if (changeMapFlag != ChangeMapFlag.NONE)
                        {
                            stray.Notify(delMapTrain, 0);
                        }
                    }
                }
            }
        }


        // The player and the other main-list character types receive the move message only on a
        // real map change. At game start only the boss is told to wait.
        PacmanCharacter pacmanChara = _pacman as PacmanCharacter;
        if (pacmanChara != null && changeMapFlag != ChangeMapFlag.NONE)
        {
            pacmanChara.Notify(moveMapTrain);
        }

        if (changeMapFlag != ChangeMapFlag.NONE)
        {
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.Boss, moveMapTrain);
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.BossMinions, moveMapTrain);
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.OneUp, moveMapTrain);
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.Bomb, moveMapTrain);
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.MoveItem, moveMapTrain);
        }
        else
        {
            NotifyCharacters(_gameObjectController.GetGameObjectList(), Define.ObjType.Boss, NotifyMessage.GameWait);
        }

        // 同じ面でステージ更新にならないように強制的にテリトリーモードにする
        if (changeMapFlag == ChangeMapFlag.SAME_FLOOR || changeMapFlag == ChangeMapFlag.SAME_FLOOR_REV)
		{
            _gamePlayInfo.SetForceTerritoryMode(SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam()._ghostForceTerritoryTimeByStageUpdate);
        }
    }


    /// <summary>
    /// パワーアップに入ったことを全キャラクターに通知する
    /// </summary>
    private void OnCharacterPowerupStart()
    {
        // At power-up, hands out landing positions around the player to ghosts that are in the
        // nest, then sends StartPowerUp to every ghost. Positions are used in turn and wrap
        // around: with 3 positions, the fourth ghost that needs one reuses index 0. When the map
        // gives no landing positions, no ghost is notified at all.
        int mapIndex = 0;
        MapObject mapObj = GetCurrentMapObj();
        if (mapObj == null)
        {
            return;
        }

        PacmanCharacter pacman = GetPacman() as PacmanCharacter;
        if (pacman == null)
        {
            return;
        }

        List<Vector3> landingPosList;
        mapObj.GetLandingPos(out landingPosList, pacman.Pos, -1.0f);

        if (landingPosList != null && landingPosList.Count > 0)
        {
            foreach (TrainObject train in _trainObjectList)
            {
                // A train waiting in the nest or about to turn angry gets a landing position.
                // Every ghost in every train still receives StartPowerUp.
                if (train.IsInNest() || train.IsToAngry())
                {
                    train.SetLandingPos(landingPosList[mapIndex % landingPosList.Count]);
                    mapIndex++;
                }
                
                foreach (GameObjectBase o in train.GetTrainController().GetGameObjectList())
                {
                    GhostCharacterBase ghost = o as GhostCharacterBase;
                    if (ghost == null)
                    {
                        continue;
                    }

                    ghost.Notify(NotifyMessage.StartPowerUp);
                }
            }

            foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
            {
                GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost == null)
                {
                    continue;
                }

                // The counter continues from the trains, so loose nest ghosts take the next
                // positions after the trains.
                if (ghost.StateCtrl.CheckStateAttr(GSAtr.InNest))
                {
                    ghost.SetLandingPos(landingPosList[mapIndex % landingPosList.Count]);
                    mapIndex++;
                }
                ghost.Notify(NotifyMessage.StartPowerUp);
            }
        }
    }

    /// <summary>
    /// パワーアップ終了したことを全キャラクターに通知する
    /// </summary>
    private void OnCharacterPowerupEnd()
    {
        // Only trains in the field are told that the power-up ended. The leave sound plays once
        // when at least one such train exists.
        bool isEnable = false;
        foreach (TrainObject train in _trainObjectList)
        {
            if (train.IsInField())
            {
                NotifyGhostCharacters(train.GetTrainController().GetGameObjectList(), NotifyMessage.EndPowerUp);
                isEnable = true;
            }
        }

        // 効果音
        if (isEnable)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Train_Away);
        }
    }

    /// <summary>
    /// ボス出現中に入ったことを全キャラクターに通知する
    /// </summary>
    private void OnCharacterBossAppearStart()
    {
        // The boss is queued for adding and is notified before it joins the controller. When the
        // course skips the boss demo, play starts at once; otherwise every character is told about
        // the appearance and the BOSS_APPEARANCE phase begins.
        BossCharacter boss = CreateBoss();
        GameTuningParamCource tuning = GetGamePlayInfo().GetTuningParamCource();
        if (tuning != null && tuning.IsSkipBossDemo(false))
        {
            boss.Notify(NotifyMessage.GameWait);
            OnPlayStart();
        }
        else
        {
            boss.Notify(NotifyMessage.BossAppearance);
            NotifyAllCharacters(NotifyMessage.BossAppearance);
            SetPhase(GamePhase.BOSS_APPEARANCE);
        }
    }

    /// <summary>
    /// ボス退場中に入ったことを全キャラクターに通知する
    /// </summary>
    private void OnCharacterBossExitStart()
    {
        NotifyAllCharacters(NotifyMessage.BossExit);
    }


    #endregion


    #region ゴースト移動効果音

    /// <summary>
    /// Chooses the looping ghost movement sound for this frame and restarts it only when the choice
    /// changes. Power-up plays Ijike. Otherwise, with a train in the field, the sound follows
    /// SpeedRateBase over 0.9 to 1.45 in five steps, and with none it plays Wa.
    /// </summary>
    private void UpdateGhostSound()
    {
        bool isIjike = _gamePlayInfo.IsPowerup();
        
        if (isIjike)
        {
            _nextGhostMoveSETag = SETagEnum.SETag.Ijike;
        }
        else
        {
            bool isEnableMoveSE = false;
            foreach (TrainObject train in _trainObjectList)
            {
                if (train.IsInField())
                {
                    isEnableMoveSE = true;
                    break;
                }
            }

            if (isEnableMoveSE)
            {
                // 0.9f~1.45の間を5段階
                int rateId = (int)(((_gamePlayInfo.SpeedRateBase - 0.9f) * 5) / (1.45f - 0.9f));  
                if (rateId < 0)
                {
                    rateId = 0;
                }
                else if (4 < rateId)
                {
                    rateId = 4;
                }

                SETagEnum.SETag[] tagTbl = 
                {
                    SETagEnum.SETag.GhostFloat1,
                    SETagEnum.SETag.GhostFloat2,
                    SETagEnum.SETag.GhostFloat3,
                    SETagEnum.SETag.GhostFloat4,
                    SETagEnum.SETag.GhostFloat5,
                };
                
                _nextGhostMoveSETag = tagTbl[rateId];
            }
            else
            {
                _nextGhostMoveSETag = SETagEnum.SETag.Wa;

                // ワープトンネル移動は、終了を待つ(終了音をならすため)
                if (_ghostMoveSEHandle.handle > 0)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ghostMoveSEHandle);
                    _ghostMoveSEHandle.handle = -1;
                }
            }
        }

        // The sound changes only when the tag changes, so a steady tag keeps one handle for as
        // long as it stays the same.
        if (_currGhostMoveSETag != _nextGhostMoveSETag)
        {
            _currGhostMoveSETag = _nextGhostMoveSETag;
            if (_ghostMoveSEHandle.handle > 0)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ghostMoveSEHandle);
                _ghostMoveSEHandle.handle = -1;
            }
            // The new sound starts only when the tag's enum value is above zero.
            if (_nextGhostMoveSETag > 0)
            {
                _ghostMoveSEHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play(_nextGhostMoveSETag);
            }
        }
    }





    #endregion


    #region キャラクター等生成・削除

    /// <summary>
    /// Deletion is requested through the object itself rather than through a controller.
    /// </summary>
    public void DelObject(GameObjectBase obj)
    {
        obj.RequestDelete();
        
    }
    #region パックマン

    /// <summary>
    /// Creates the player, queues it for the main list and records it as _pacman at once. The model
    /// is set up here only after the first skin change has completed. When a current map exists,
    /// the player is placed at its home block.
    /// </summary>
    public PacmanCharacter CreatePacman()
    {
        PacmanCharacter pacman = (PacmanCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_PACMAN);
        AddRequestObjectToController add = new AddRequestObjectToController(pacman, _gameObjectController);
        _addRequestedObjectList.Add(add);
        _pacman = pacman;
        if (_isFirstSetupComplete)
        {
            pacman.SetupModel();
        }

        MapObject mapObj = GetCurrentMapObj();
        if (mapObj != null)
        {
            pacman.Pos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
        }

        return pacman;
    }

    /// <summary>
    /// Removes the player from the main list. _pacman still refers to it afterwards.
    /// </summary>
    public void DeletePacman()
    {
        _gameObjectController.DelObject(_pacman);
    }
    #endregion
    #region パックマンデッド

    /// <summary>
    /// Creates the death animation character at pos, queued for the main list.
    /// </summary>
    public PacmanDeadCharacter CreateDeadPacman(Vector3 pos)
    {
        PacmanDeadCharacter pacman = (PacmanDeadCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_PACMAN_DEAD);
        AddRequestObjectToController add = new AddRequestObjectToController(pacman, _gameObjectController);
        _addRequestedObjectList.Add(add);
        pacman.Pos = pos;
        return pacman;
    }

    #endregion
    #region パックマンミニオン

    public PacmanMinionCharacter CreatePacmanMinion()
    {
        PacmanMinionCharacter pacman = (PacmanMinionCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_PACMAN_MINIONS);
        AddRequestObjectToController add = new AddRequestObjectToController(pacman, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return pacman;
    }

    public void DeletePacmanMinion(PacmanMinionCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region ゴースト

    /// <summary>
    /// Builds a new train and its leader. The train is queued for the main list and the leader for
    /// the train's own controller. When the ghost tuning sets a positive starting count, the train
    /// also queues that many minion spawns. The train joins _trainObjectList immediately, before it
    /// is added to any controller.
    /// </summary>
    public GhostLeaderCharacter CreateGhost(GhostCharacterBase.ColorType colType = GhostCharacterBase.ColorType.kAkabei)
    {
        TrainObject train = (TrainObject)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_TRAIN);
        train.SetParentFramework(this);
        _trainObjectList.Add(train);

        GhostLeaderCharacter ghost = (GhostLeaderCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_GHOST);
        ghost.SetColorType(colType);
        train.AddGhostCharacter(ghost);
        if (GetGamePlayInfo().GetTuningParamGhost() != null)
        {
            int num = GetGamePlayInfo().GetTuningParamGhost()._startTrainGhostCnt;
            if (num > 0)
            {
                train.AddSpawnMinions(num);
            }
        }

        AddRequestObjectToController trainAdd = new AddRequestObjectToController(train, _gameObjectController);
        _addRequestedObjectList.Add(trainAdd);

        AddRequestObjectToController ghostAdd = new AddRequestObjectToController(ghost, train.GetTrainController());
        _addRequestedObjectList.Add(ghostAdd);
        return ghost;
    }

    /// <summary>
    /// Deletes only the first train that holds chr. A null chr does nothing.
    /// </summary>
    public void DeleteGhost(GhostLeaderCharacter chr)
    {
        if (chr == null)
        {
            return;
        }

        for (int i = 0; i < _trainObjectList.Count; i++ )
        {
            TrainObject train = _trainObjectList[i];

            if (train.HasSameGhost(chr))
            {
                DeleteTrainObj(train);
                break;
            }
        }
    }

    /// <summary>
    /// Requests removal of the train from the main list, and of each of its members from the
    /// train's own controller.
    /// </summary>
    public void DeleteTrainObj(TrainObject obj)
    {
        _gameObjectController.DelObject(obj);
        TrainController trainCtrl = obj.GetTrainController();
        foreach (GameObjectBase o in trainCtrl.GetGameObjectList())
        {
            trainCtrl.DelObject(o);
        }

    }

    #endregion
    #region モブゴースト

    /// <summary>
    /// Mob strays keep a territory position. When it is not given, it is Vector3.zero.
    /// </summary>
    public GhostStrayCharacter CreateStrayMobGhost(GhostCharacterBase.ColorType colType = GhostCharacterBase.ColorType.kAkabei, Vector3 territoryPos = default(Vector3))
    {
        GhostStrayMobCharacter chra = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_STRAY_MOB) as GhostStrayMobCharacter;
        chra.SetColorType(colType);
        chra.SetParentFramework(this);
        chra.SetTerritoryPos(territoryPos);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteStrayMobGhost(GhostStrayMobCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region ボス

    public BossCharacter CreateBoss()
    {
        BossCharacter chra = (BossCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_BOSS);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteBoss(BossCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region ボスミニオン

    /// <summary>
    /// Boss minions know their boss, their index and whether they lead; all are queued for the main
    /// list.
    /// </summary>
    public BossMinionsCharacter CreateBossMinions(GhostCharacterBase.ColorType colType = GhostCharacterBase.ColorType.kAkabei, BossCharacter boss = null, int index = 0,bool isLeader = false)
    {
        BossMinionsCharacter chra = (BossMinionsCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_BOSS_MINIONS);
        chra.SetParentBossCharacter(boss);
        chra.SetIndex(index);
        chra.SetColorType(colType);
        chra.IsLeader = isLeader;
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteBossMinions(BossMinionsCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region ミニオン

    /// <summary>
    /// New minions start in the main list. AddMinionsToTrain or ChangeMinionsToOtherTrainObj then
    /// move them into a train.
    /// </summary>
    public MinionsCharacter CreateMinions(GhostCharacterBase.ColorType colType = GhostCharacterBase.ColorType.kAkabei)
    {
        MinionsCharacter chra = (MinionsCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_MINIONS);
        chra.SetParentFramework(this);
        chra.SetColorType(colType);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteMinions(TrainObject chr)
    {
        _gameObjectController.DelObject(chr);
    }

    /// <summary>
    /// Only queues the move; MoveMinionsToOther performs it in PostUpdate.
    /// </summary>
    public void MoveMinionsToOtherController(MinionsCharacter minions, GameObjectController newController, NewPosition newPos)
    {
        MoveRequestMinionsToController move = new MoveRequestMinionsToController(minions, newController, newPos);
        _moveRequestedMinionsList.Add(move);
    }

    #endregion
    #region 寝てるゴースト
    public GhostSleepCharacter CreateSleepGhost(MapObject parentMapObj = null)
    {
        GhostSleepCharacter chra = (GhostSleepCharacter)_gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_SLEEP);
        chra.SetParentFramework(this);
        chra.SetParentMapObject(parentMapObj);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteSleepGhost(GhostSleepCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region 迷子ゴースト
    public GhostStrayCharacter CreateStrayGhost(GhostCharacterBase.ColorType colType = GhostCharacterBase.ColorType.kAkabei)
    {
        GhostStrayCharacter chra = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_STRAY) as GhostStrayCharacter;
        chra.SetColorType(colType);
        chra.SetParentFramework(this);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteStrayGhost(GhostStrayCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region 特殊ゴースト

    /// <summary>
    /// spItemGhost selects the special factory type, and the item type and fruit index are set on
    /// whichever object is created.
    /// </summary>
    public GhostItemCharacter CreateItemGhost(GhostItemCharacter.ItemType itemType = GhostItemCharacter.ItemType.kFruit, int fruitIndex = 0,bool spItemGhost = false)
    {
        GhostItemCharacter chra = _gameObjectFactory.CreateGameObject(spItemGhost ? GameObjectFactory.ObjType.OBJ_TYPE_MOVE_ITEM_SP : GameObjectFactory.ObjType.OBJ_TYPE_MOVE_ITEM) as GhostItemCharacter;
        chra.SetItemType(itemType);
        chra.SetFruitIndex(fruitIndex);
        chra.SetParentFramework(this);
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteItemGhost(GhostItemCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }

    #endregion
    #region 1UPアイテム

    /// <summary>
    /// isBoss and appearNumber are passed on to the item. OnExtendPaman uses appearNumber 1 for the
    /// second item of a boss bonus.
    /// </summary>
    public ItemOneUpCharacter Create1UPItem(bool isBoss, int appearNumber = 0)
    {
        ItemOneUpCharacter chra = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_1UP) as ItemOneUpCharacter;
        chra.SetParentFramework(this);
        chra.IsBoss = isBoss;
        chra.AppearNumber = appearNumber;

        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void Delete1UPItem(ItemOneUpCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }

    #endregion

    #region パックマン爆弾アイテム

    public ItemBombCharacter CreateBombItem()
    {
        ItemBombCharacter chra = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_BOMB) as ItemBombCharacter;
        chra.SetParentFramework(this);

        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    public void DeleteBombItem(ItemBombCharacter chr)
    {
        _gameObjectController.DelObject(chr);
    }
    #endregion
    #region リザルトキャラクター
    /// <summary>
    /// Result characters draw on the Result layer.
    /// </summary>
    public ResultCharacter CreateResultCharacter(CharacterModel.ModelList modelType)
    {
        ResultCharacter chra = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_RESULT) as ResultCharacter;
        chra.SetParentFramework(this);
        chra.SetModelType(modelType);
        chra.SetModelLayer("Result");
        AddRequestObjectToController add = new AddRequestObjectToController(chra, _gameObjectController);
        _addRequestedObjectList.Add(add);
        return chra;
    }

    /// <summary>
    /// With no argument, every main-list object of type Result is marked for deletion. With an
    /// argument, only that one is removed.
    /// </summary>
    public void DeleteResultCharacter(ResultCharacter chr = null)
    {
        if (chr == null)
        {
            foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
            {
                if (o.GetObjType() != ObjType.Result)
                {
                    continue;
                }

                o.RequestDelete();
            }
        }
        else
        {
            _gameObjectController.DelObject(chr);
        }
    }
    #endregion
    #endregion



    #region エフェクト関連

    /// <summary>
    /// Shortcut to the shared effect generator singleton.
    /// </summary>
    public EffectGenerator EffectGenerator
	{
		get { return Singleton<EffectGenerator>.Instance; }
	}

    /// <summary>
    /// エフェクトのロード作成
    /// </summary>
    public void SetupEffect()
    {
        // The order matters: the generator is stopped, the game effect resources are released, the
        // generator is restarted, and only then are the character effect prefabs registered again.
        // OnLoadingComplete calls this when the same course is replayed.
        Singleton<EffectGenerator>.Instance.Term();

        Singleton<EffectResource>.Instance.ReleaseGameEffect();
        Singleton<EffectGenerator>.Instance.Restart();

        SetupCharacterEffect();
    }

    /// <summary>
    /// 各キャラクター毎のエフェクトをセットする
    /// </summary>
    private void SetupCharacterEffect()
    {
		// Registers each effect prefab from the character model manager under its ID. A null list
		// registers nothing.
		Effect[] effectList = Singleton<CharacterModelManager>.Instance.GetEffectList();
		if(effectList != null) {
			foreach(Effect effect in effectList) {
				Singleton<EffectResource>.Instance.SetPrefab(effect.ID, effect);
			}
		}
    }

    /// <summary>
    /// エフェクトの更新処理
    /// </summary>
    private void UpdateEffect()
    {
        // Runs the clear fireworks while they are on. Each frame takes the fixed frame time off
        // the timer; when it reaches 0 a new random shell starts and the timer is reset to a
        // random value from 0 to 1 second. Every shell is then updated, and the spent ones are
        // dropped.
        float timePerFrame = GameConstants.TimePerFrame;

        // 高得点ボーナス花火
        if (_bAdvFireworksAcrive)
        {
            _fireworksTimer -= timePerFrame;
            if (_fireworksTimer <= 0.0f)
            {
                _fireworksList.Add(new FireworksBullet());
                _fireworksTimer = UnityEngine.Random.Range(0.0f, FIREWORKS_INTERVAL_MAX);
            }

            foreach (FireworksBullet f in _fireworksList)
            {
                f.Update();
            }

            _fireworksList.RemoveAll((f) => { return (f._lifeTime <= 0.0f); });
        }
    }

    //指定のスパークエフェクトを生成する
    public void CreatePacmanSpark(Effect.EffectID sparkEffectId, Vector3 pacmanPos, Direction.DIR forwardDir, Direction.DIR inputDir)
    {
        //進行方向と入力方向の組み合わせに対して、エフェクトを何度回転させるか
        float angle = 10.0f;//カドに最初少しめり込んでるので、少し回転をゆるく
        Vector3 effectRotTable = Vector3.zero;
        // The rotation table is indexed by the reversed forward direction (row) and the reversed
        // input direction (column). Entries for a turn along the same axis are zero. The table is
        // 4 by 4, so only direction values 0 to 3 can index it.
        var effectRotations = new Vector3[,] {
            {Vector3.zero, new Vector3(-angle, 90f, 0f), Vector3.zero, new Vector3(angle, 90f, 0f)},
            {new Vector3(-90f+angle, 90f, 0f), Vector3.zero, new Vector3(-90f-angle, 90f, 0f), Vector3.zero},
            {Vector3.zero, new Vector3(-angle, -90f, 0f), Vector3.zero, new Vector3(angle, -90f, 0f)},
            {new Vector3(90f-angle, 90f, 0f), Vector3.zero, new Vector3(90f+angle, 90f, 0f), Vector3.zero},
        };
        Direction.DIR r_forwardDir = Direction.ReverseDirection(forwardDir);
        Direction.DIR r_inputDir = Direction.ReverseDirection(inputDir);
        effectRotTable = effectRotations[(int)r_forwardDir, (int)r_inputDir];

        //進行方向＆入力方向から、キャラクターエフェクト生成位置を割り出す
        var sparcEffectPosTable = new Vector3[,] {
            {Vector3.zero, new Vector3(-0.5f, -0.5f, 0f), Vector3.zero, new Vector3(-0.5f, 0.5f, 0f)},
            {new Vector3(-0.5f, -0.5f, 0f), Vector3.zero, new Vector3(0.5f, -0.5f, 0f), Vector3.zero},
            {Vector3.zero, new Vector3(0.5f, -0.5f, 0f), Vector3.zero, new Vector3(0.5f, 0.5f, 0f)},
            {new Vector3(-0.5f, 0.5f, 0f), Vector3.zero, new Vector3(0.5f, 0.5f, 0f), Vector3.zero},
        };
        // 求めた座標に、エフェクトを出す
        Vector3 localPos = sparcEffectPosTable[(int)forwardDir, (int)r_inputDir];
        // The offset is rotated by the world slant, so the spark stays on the corner when the
        // camera is tilted.
        localPos = Quaternion.Euler(Instance.GetWorldRotation()) * localPos;
        Vector3 effPos = pacmanPos + new Vector3(localPos.x, localPos.y, localPos.z);

        Quaternion effectRot = Quaternion.Euler(effectRotTable);
        EffectGenerator.CreateEffect(sparkEffectId, null, effPos, effectRot);
    }

    /// <summary>
    /// ゴースト食いエフェクトの生成
    /// </summary>
    public bool CreateEffectPacmanEatGhost(int effType,GhostCharacterBase ghost)
    {
        // Spawns the ghost-eaten effect for strength effType at the ghost. The value is clamped to
        // 1 to 5 and added to GHOST_EATEN_1, so 7 becomes 5 and GHOST_EATEN_5; this relies on the
        // five IDs being consecutive. Returns false without an effect when the ghost or its model
        // is missing.
        if (ghost == null || ghost.Model == null)
        {
            Debug.LogError("ゴースト食いエフェクトを出そうとしたがghostまたはModelがnull");
            return false;
        }
       if (ghost.Model == null ||
            ghost.Model.Model == null)
        {
            return false;
        }

        effType = Mathf.Clamp(effType, 1, 5);
        Effect.EffectID eid = (Effect.EffectID)((int)Effect.EffectID.GHOST_EATEN_1 + effType - 1);
        Vector3 pos = ghost.Model.Model.transform.position;



        // The model's effect pivot, when it has one, replaces the model's own position.
        Transform trans = ghost.Model.GetEffectPivot();
        if (trans != null)
        {
            pos = trans.position;
        }

        EffectGenerator.CreateEffect(eid, null, pos, null);

        // Strengths 2 and 5 also add the explosion effect at the same point.
        if (eid == Effect.EffectID.GHOST_EATEN_2 || eid == Effect.EffectID.GHOST_EATEN_5)
        {
            Effect.EffectID effIdExp = Effect.EffectID.GHOST_EATEN_EXP;
            EffectGenerator.CreateEffect(effIdExp, null, pos, null, false, true, null);
        }

        return true;
    }
   
    /// <summary>
    /// ボスミニオン食いエフェクトの生成
    /// </summary>
    public bool CreateEffectPacmanEatBossMinion(int effType, BossMinionsCharacter minion)
    {
        // Same mapping as the ghost version, without the extra explosion. A minion whose Model is
        // present but whose inner Model is null is not checked here before its transform is read.
        if (minion == null || minion.Model == null)
        {
            Debug.LogError("ボスミニオン食いエフェクトを出そうとしたがminionまたはModelがnull");
            return false;
        }


        effType = Mathf.Clamp(effType, 1, 5);
        Effect.EffectID eid = (Effect.EffectID)((int)Effect.EffectID.GHOST_EATEN_1 + effType - 1);
        Vector3 pos = minion.Model.Model.transform.position;
        Transform trans = minion.Model.GetEffectPivot();
        if (trans != null)
        {
            pos = trans.position;
        }
        EffectGenerator.CreateEffect(eid,null,pos,null);

        return true;
    }


    #region アドベンチャーモードクリア花火

    /// <summary>
    /// Starts the clear fireworks with five fixed bursts. Each gets a random delay of up to 0.4
    /// seconds, and the third has none. They use the positional constructor, so they burst in
    /// place, and UpdateEffect then keeps adding random shells until EndAdvClearFireworks.
    /// </summary>
    private void StartAdvClearFireworks()
    {
        _bAdvFireworksAcrive = true;
        _fireworksList.Clear();
        _fireworksList.Add(new FireworksBullet(UnityEngine.Random.Range(0.0f, 0.4f), new Vector3(10, 2, 0)));
        _fireworksList.Add(new FireworksBullet(UnityEngine.Random.Range(0.0f, 0.3f), new Vector3(-10, 2, 0)));
        _fireworksList.Add(new FireworksBullet(UnityEngine.Random.Range(0.0f, 0.0f), new Vector3(0, 5, 0)));
        _fireworksList.Add(new FireworksBullet(UnityEngine.Random.Range(0.0f, 0.3f), new Vector3(-5, 8, 0)));
        _fireworksList.Add(new FireworksBullet(UnityEngine.Random.Range(0.0f, 0.2f), new Vector3(10, 8, 0)));
        _fireworksTimer = UnityEngine.Random.Range(0.0f, FIREWORKS_INTERVAL_MAX);
    }

    /// <summary>
    /// Stops the fireworks, removes the burst effects already on screen and drops the pending
    /// shells.
    /// </summary>
    public void EndAdvClearFireworks()
    {
        _bAdvFireworksAcrive = false;
        EffectGenerator.StopEffect(Effect.EffectID.ADV_FIREWORKS_SOLO, null, true);
        _fireworksList.Clear();
    }
    
    /// <summary>
    /// One fireworks shell. It moves while its lifetime lasts and bursts once when the lifetime
    /// runs out.
    /// </summary>
    class FireworksBullet
    {
        public float  _lifeTime = 0.0f;
        public Vector3 _pos = new Vector3(0,-10,0);
        public Vector3 _moveVec = Vector3.zero;
        private float _scale = 1.0f;
        /// <summary>
        /// Default sound, kept by the fixed bursts. The random constructor replaces it.
        /// </summary>
        private CommonSETagEnum.CommonSETag _seTag = CommonSETagEnum.CommonSETag.Result_Fireworks2;

        public static float LIFETIME_MIN = 1.5f;
        public static float LIFETIME_MAX = 2.2f;
        public static float SPEED_MIN = 8.0f;
        public static float SPEED_MAX = 10.0f;
        public static float CONE_ANGLE = 20.0f;


        /// <summary>
        /// Random shell: it lives 1.5 to 2.2 seconds, heads upward tilted up to 20 degrees around X
        /// and Z, moves 8 to 10 units per second, and starts from the default position (0, -10, 0).
        /// </summary>
        public FireworksBullet()
        {
            _lifeTime = UnityEngine.Random.Range(LIFETIME_MIN, LIFETIME_MAX);
            Vector3 vec = new Vector3(0, 1, 0);
            Quaternion rot = Quaternion.Euler(UnityEngine.Random.Range(-CONE_ANGLE, CONE_ANGLE), 0, UnityEngine.Random.Range(-CONE_ANGLE, CONE_ANGLE));
            vec = rot * vec;
            _moveVec = vec * UnityEngine.Random.Range(SPEED_MIN, SPEED_MAX);
            // Picks one of three sound tags starting at Result_Fireworks3. The Range upper bound is
            // exclusive, so this relies on those three tags being consecutive.
            _seTag = (CommonSETagEnum.CommonSETag)((int)CommonSETagEnum.CommonSETag.Result_Fireworks3)+ UnityEngine.Random.Range(0, 3);
        }

        /// <summary>
        /// Fixed burst: lifeTime is only a delay, _moveVec stays zero so it does not move, and the
        /// burst is drawn 1.2 times larger.
        /// </summary>
        public FireworksBullet(float lifeTime, Vector3 initPos)
        {
            _lifeTime = lifeTime;
            _pos = initPos;
            _scale = 1.2f;
        }

        /// <summary>
        /// Moves the shell while its lifetime is positive. The burst happens on the frame the
        /// lifetime reaches 0, and UpdateEffect's RemoveAll drops the shell that same frame, so
        /// each shell bursts once. The sound plays only when the effect was actually created.
        /// </summary>
        public void Update()
        {
            float timePerFrame = GameConstants.TimePerFrame;
            if (_lifeTime > 0.0f)
            {
                _pos += _moveVec * timePerFrame;
            }
            _lifeTime -= timePerFrame;

            if (_lifeTime <= 0.0f)
            {
                EffectGenerator gen = Singleton<EffectGenerator>.Instance;
                if (gen.CreateEffect(Effect.EffectID.ADV_FIREWORKS_SOLO, null, _pos, null, false, true, new Vector3(_scale, _scale, _scale)).HasValue)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(_seTag);
                }
            }
        }
    }

    #endregion

    #endregion //エフェクト関連


    #region ゲームフェイズ

	/// <summary>
	/// Outcome recorded by OnGamePlayEnd; NONE means the game has not ended yet.
	/// </summary>
	public enum GameResult
	{
		NONE,
		CLEARED,
		FAILED,
	}

    /// <summary>
    /// ENABLE_RETRY is set here when a failure allows a retry. RETRY_WORKING is set through
    /// SetRetryPhase and makes OnGameOverEnd restart instead of ending.
    /// </summary>
    public enum RetryPhase
    {
        NONE,
        ENABLE_RETRY,
        RETRY_WORKING,
    }

    /// <summary>
    /// Phases in the order a session normally goes through them. SetPhase looks each one up in
    /// _phaseParamList, and NUM is only a count.
    /// </summary>
    public enum GamePhase
    {
        INIT, //ゲーム画面遷移したばかり(状態には何もしてない)
        LOADING_COURCE, //コース設定読み込み中
        SETTING, //マップ読み込み中
        PLAYING, //ゲーム実行中
        BOSS_APPEARANCE, //ボス登場
        BOSS_EXIT, //ボス退場
        RESULT1, //ゲーム完了
        RESULT2, //ゲーム失敗(次にゲームオーバー画面に遷移する)
        NUM
    };

    /// <summary>ゲームフェイズパラメータ</summary>
    private class GamePhaseParam
    {
        /// <summary>
        /// The update delegate may be null, and Update then skips it. The type is the game state
        /// that runs in this phase.
        /// </summary>
        public GamePhase _phase;
        public UpdateProcess _func;
        public Type _type;

        public GamePhaseParam(GamePhase phase, UpdateProcess func, Type type)
        {
            _phase = phase;
            _func = func;
            _type = type;
        }
    }
    #endregion //ゲームフェイズ

    /// <summary>
    /// Per-phase update called by Update when the phase has one.
    /// </summary>
    protected delegate void UpdateProcess();
    

    //ゲームはこのフレームワークのインスタンスを１つつくる
    public GameFramework()
    {
		// The sound handle and tags are set first, because UpdateGhostSound compares the tags. The
		// PLAYING entry depends on the game mode and is appended after the fixed phases, so
		// SetPhase still finds it by value.
		_currGhostMoveSETag = SETagEnum.SETag.GhostFloat1;
		_nextGhostMoveSETag = SETagEnum.SETag.GhostFloat1;
        _ghostMoveSEHandle = new SoundManager.SEHandle();
        _worldLocation = Vector3.zero;
        _worldRotation = Vector3.zero;
        _addMazeLightAngle = Vector3.zero;
        _disablePerspectiveCameraSizeRate = 1.0f;
        _curSlantData = new SlantData();
        _bgmTimer = new CountTimer(true);
        //フェイズ定義にしたがい、フェイズごとに呼ばれる処理を学習
        _phaseParamList = new List<GamePhaseParam>() {
            new GamePhaseParam(GamePhase.INIT, null, typeof(StateGameNone)),
            new GamePhaseParam(GamePhase.LOADING_COURCE, null, typeof(StateGameLoading)),
            new GamePhaseParam(GamePhase.SETTING, UpdateSetting, typeof(StateGameChangeSkin)),
            new GamePhaseParam(GamePhase.BOSS_APPEARANCE, UpdateDemoReplay, typeof(StateGameBossAppearance)),
            new GamePhaseParam(GamePhase.BOSS_EXIT, UpdateDemoReplay, typeof(StateGameBossExit)),
            new GamePhaseParam(GamePhase.RESULT1, null, typeof(StateGameNone)),
            new GamePhaseParam(GamePhase.RESULT2, null, typeof(StateGameNone)),
        };

        // Score attack and adventure each run their own playing state with UpdatePlaying, while
        // NONE has no update at all.
        GamePhaseParam playingPhase = null;
        switch (Singleton<Property>.Instance.GameSetting.Mode)
        {
            case Property.GameSettingParam.GameMode.SCORE_ATTACK:
                playingPhase = new GamePhaseParam(GamePhase.PLAYING, UpdatePlaying, typeof(StateScoreAttackPlaying));
                break;
            case Property.GameSettingParam.GameMode.ADVENTURE:
                playingPhase = new GamePhaseParam(GamePhase.PLAYING, UpdatePlaying, typeof(StateAdventurePlaying));
                break;
            case Property.GameSettingParam.GameMode.NONE:
                playingPhase = new GamePhaseParam(GamePhase.PLAYING, null, typeof(StateGameNone));
                break;
        }
        _phaseParamList.Add(playingPhase);


        // The factory is created before the map framework because the map framework is given it
        // straight away.
        _gameObjectFactory = new GameObjectFactory();
        _mapFramework = new MapFramework();
        _mapFramework.SetFactory(GetGameObjectFactory());
        _mapFramework.SetGameFramework(this);

        _gameStateController = new GameStateController(typeof(StateGameNone));
        _gameStateController.SetGameFramework(this);

        _gameObjectController = new GameObjectController();
        _gameObjectController.SetGameFramework(this);
        _gameObjectController.SetUpdate(true);

        _addRequestedObjectList = new List<AddRequestObjectToController>();
        _moveRequestedMinionsList = new List<MoveRequestMinionsToController>();
        _trainObjectList = new List<TrainObject>();
        _breakPartsController = new BreakPartsController();

        // Initialized with course 0 here; OnCourceSelected initializes it again with the selected
        // course.
        _gamePlayInfo = new GamePlayInfo();
        _gamePlayInfo.SetParentFramework(this);
        _gamePlayInfo.Init(0);

        _gamePlayInput = new GamePlayInput();
        _gamePlayInput.Init(this);

        _notifyList = new List<NotifyLabel>();
        _notifyProcList = new List<NotifyLabel>();

        _serialEatUtil = new SerialEatUtil();

        // Starts in INIT, so _curGamePhase is never null once construction finishes.
        SetPhase(GamePhase.INIT);
    }

    //コンストラクタ。Modeクラスを引数に。
    public GameFramework(ModeGame mode) : this()
    {
        SetModeGame(mode); 
    }

    /// <summary>
    /// Static slot behind Instance, written only by CreateInstance and DeleteInstance.
    /// </summary>
    private static GameFramework _instance = null;
    ~GameFramework()
    {
    }


    /// <summary>
    /// Switches to the first entry for newPhase and asks the state controller for its state type. A
    /// phase with no entry leaves everything unchanged.
    /// </summary>
    private void SetPhase(GamePhase newPhase)
    {
        foreach (GamePhaseParam param in _phaseParamList)
        {
            if (param._phase == newPhase)
            {
                _curGamePhase = param;
                _gameStateController.SetNextState(param._type);
                break;
            }
        }
    }



    //マップフレームワークを取得する
    public MapFramework GetMapFramework()
    {
        return _mapFramework;
    }

    //親モードを設定する
    public void SetModeGame(ModeGame mode)
    {
        _parentMode = mode;
    }


    //ゲーム中表示UIを取得する
    public DisplayGame.Controll GetHudControll()
    {
        // Reads the HUD from the owning mode, so _parentMode must be set.
        DisplayGame.Controll controll = _parentMode.GetHudControll();

        return controll;
    }

    public GameObjectFactory GetGameObjectFactory()
    {
        return _gameObjectFactory;
    }

    public GamePlayInfo GetGamePlayInfo()
    {
        return _gamePlayInfo;
    }

    public GamePlayInput GetGamePlayInput()
    {
        return _gamePlayInput;
    }





    public GamePhase GetGamePhase()
    {
        return _curGamePhase._phase;
    }

    public GameObjectController GetGameObjectController()
    {
        return _gameObjectController;
    }


    public GameObjectBase GetGameObject(int index)
    {
        return _gameObjectController.GetGameObject(index);
    }

    public int GetGameObjectNum()
    {
        return _gameObjectController.GetGameObjectNum();
    }

    /// <summary>
    /// The map for the play info's current map index.
    /// </summary>
    public MapObject GetCurrentMapObj()
    {
        return _mapFramework.GetMapObject(_gamePlayInfo.MapIndex);
    }


    public bool IsPlaying()
    {
        return _isPlaying;
    }

    public void SetUpdated(bool isUpdated)
    {
        _isUpdated = isUpdated;
    }

    public bool IsUpdated()
    {
        return _isUpdated;
    }


    /// <summary>
    /// Records a map change. Only the last request made before PostUpdate is applied.
    /// </summary>
    public void SetRequestChangeMap(ChangeMapFlag flag, int diff)
    {
        _requestChangeMapFlag = flag;
        _requestChangeMapDiff = diff;
    }

    public ChangeMapFlag GetRequestedChangeMapFlag()
    {
        return _requestChangeMapFlag;
    }

    public int GetRequestedChangeMapDiff()
    {
        return _requestChangeMapDiff;
    }


    public ChangeOtherMapType GetChangeOtherMapType()
    {
        return _chageOtherMapType;
    }

    public void SetChangeOtherMapType(ChangeOtherMapType type)
    {
        _chageOtherMapType = type;
    }

    /// <summary>
    /// Uses the static Instance rather than this object, and answers whether the map framework is
    /// between a map change request and its completion.
    /// </summary>
    public bool IsMoveMapState()
    {
        MapFramework map = Instance.GetMapFramework();
        return (map.GetMapChangeFlag() != ChangeMapFlag.NONE);
    }



    public int GetSerialEatId()
    {
        return _serialEatId;
    }

    /// <summary>
    /// Picks a serial-eat set as the play timer value modulo the table length. For example, a time
    /// of 1234 with 4 entries gives 2. The table must not be empty, because the modulo would then
    /// divide by zero.
    /// </summary>
    public void SetSerialEatId(bool isSp)
    {
        AnimationSettingParam animSetting = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
        if (isSp)
        {
            int size = animSetting._serialEatSpecialSetId.Length;
            _serialEatId = GetGamePlayInfo().GetTimer().GetTime() % size;
        }
        else
        {
            int size = animSetting._serialEatNormalSetId.Length;
            _serialEatId = GetGamePlayInfo().GetTimer().GetTime() % size;
        }
    }

    public StateBase GetCurState()
    {
        return _gameStateController.GetCurState();
    }

    public GameObjectBase GetPacman()
    {
        return _pacman;
    }

    public void SetPacman(GameObjectBase pacman)
    {
        _pacman = pacman;
    }


    public List<TrainObject> GetTrainObjectList()
    {
        return _trainObjectList;
    }

    /// <summary>
    /// Changing the slant immediately recomputes the world placement and the lights.
    /// </summary>
    public void SetSlantType(SlantType type)
    {
        _slantType = type;
        SetWorldRotLoc();
    }
    

    public SlantType GetSlantType()
    {
        return _slantType;
    }

    /// <summary>
    /// Takes the first slant table entry whose _id matches the current type, copies its placement,
    /// rotations and light angle, and applies the camera rotation to the lights. Z rotations are
    /// reset first, so every slant other than SLANT3 and SLANT4 ends with 0. When nothing matches,
    /// location and rotation keep their previous values.
    /// </summary>
    public void SetWorldRotLoc()
    {
        _slantCharaRotZ = 0.0f;
        _slantPacmaniaRotZ = 0.0f;
        CameraSettingParam tuning = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
        for (int i = 0; i < tuning._slantDataTbl.Length; i++)
        {
            SlantData slantData = tuning._slantDataTbl[i];
            if (slantData._id == (int)_slantType)
            {
                _curSlantData.Set(slantData);
                _worldLocation = slantData._shiftPos;
                _worldRotation = slantData._slantRot;
                _slantCharaRotX = GetSlantCharaRot(slantData._slantCharaRotId);
                _addMazeLightAngle = slantData._additionalMazeLightAngle;
                if (slantData._id == (int)SlantType.SLANT3)
                {
                    _slantCharaRotZ = tuning._slantCharaRotZ4;
                    _slantPacmaniaRotZ = tuning._slantCharaRotPacmaniaZ4;
                }
                else if (slantData._id == (int)SlantType.SLANT4)
                {
                    _slantCharaRotZ = tuning._slantCharaRotZ5;
                    _slantPacmaniaRotZ = tuning._slantCharaRotPacmaniaZ5;
                }
                break;
            }
        }
        SingletonMonoBehaviour<LightManager>.Instance.ApplyCameraRotation();
	}

    /// <summary>
    /// X rotation for the given id from the 2D character table, or 0 when the id is not there.
    /// </summary>
    private float GetSlantCharaRot(int id)
    {
        CameraSettingParam tuning = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
        for (int i = 0; i < tuning._slant2dCharaDataTbl.Length; i++)
        {
            Slant2dCharaData data = tuning._slant2dCharaDataTbl[i];
            if (data._id == id)
            {
                return data._rotX;
            }
        }
        return 0.0f;
    }


    public Vector3 GetWorldLocation()
    {
        return _worldLocation;
    }


    public Vector3 GetWorldRotation()
    {
        return _worldRotation;
    }

    public float GetSlantCharaRotX()
    {
        return _slantCharaRotX;
    }


    public float GetSlantCharaRotZ()
    {
        return _slantCharaRotZ;
    }

    public float GetSlantPacmaniaRotZ()
    {
        return _slantPacmaniaRotZ;
    }

    public Vector3 GetAddMazeLightAngle()
    {
        return _addMazeLightAngle;
    }

    public SlantData GetSlantData()
    {
        return _curSlantData;
    }

    public void SetDisablePerspectiveCameraSizeRate(float rate)
    {
        _disablePerspectiveCameraSizeRate = rate;
    }

    public float GetDisablePerspectiveCameraSizeRate()
    {
        return _disablePerspectiveCameraSizeRate;
    }

    /// <summary>
    /// A 2D position is used with z = 0.
    /// </summary>
    public Vector3 CalcSlantPos(Vector2 pos2d)
    {
        return CalcSlantPos((Vector3)pos2d);
    }

    /// <summary>
    /// Rotates by the world rotation and then adds the world location. For example, rotation (0, 0,
    /// 90) and location (1, 0, 0) turn (1, 0, 0) into (0, 1, 0), then (1, 1, 0).
    /// </summary>
    public Vector3 CalcSlantPos(Vector3 pos3d)
    {
        Quaternion q = Quaternion.identity;
        q.eulerAngles = GetWorldRotation();
        pos3d =  (q * pos3d) + GetWorldLocation();
        
        return pos3d;
    }

    /// <summary>
    /// ローディング中かどうか
    /// </summary>
    public bool IsLoading() { return _isLoading; }

    /// <summary>
    /// 初回セットアップが完了したかどうか
    /// </summary>
    public bool IsFirstSetupComplete() { return _isFirstSetupComplete; }

    public bool IsSkinChangeWorking() 
    {
        return _isSkinChangeWorking;
    }

    /// <summary>
    /// ゲームリトライが可能かどうか
    /// </summary>
    public RetryPhase GetRetryPhase() { return _retryPhaseAfterGameEnd; }

    public void SetRetryPhase(RetryPhase phase) { _retryPhaseAfterGameEnd = phase; }


    public GameResult GetGameResult() { return _gameResult; }


    public void SetBgmPaused(bool isPaused)
    {
        _isBgmPaused = isPaused;
    }

    public bool IsBgmPaused()
    {
        return _isBgmPaused;
    }

    public SerialEatUtil GetSerialEatUtil()
    {
        return _serialEatUtil;
    }



    #region デバッグコマンド


    /// <summary>
    /// 終了要求
    /// </summary>
    public void SetRequestQuit()
    {
        // The current state is told first, and the framework flag is then set. Update finishes the
        // quit once _isEnableQuit is also true.
        StateBase curStateBase = GetCurState();

        if(curStateBase != null)
        {
            curStateBase.SetRequestQuit();
        }

        _isRequestQuit = true;
    }

    /// <summary>
    /// 終了可能か
    /// </summary>
    /// <returns></returns>
    public bool IsCompleteQuit()
    {
        // True only after Update has seen both the request and permission to quit.
        return (_isEnableQuit && _isQuitComplete);
    }
    #endregion

    /// <summary>
    /// ポーズに入ってもいいかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsEnablePause()
    {
        return _isEnablePause;
    }

    /// <summary>
    /// Any earlier instance is dropped before the new one is made.
    /// </summary>
    public static void CreateInstance(ModeGame mode)
    {
        DeleteInstance();
        _instance = new GameFramework(mode);
    }

    public static void DeleteInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Per-frame order: quit check, queued events, phase update, BGM, model managers, game state,
    /// map, objects, effects, break parts, and finally PostUpdate with its deferred adds, moves,
    /// deletions and the map change. Events posted during the frame wait for the next PreUpdate.
    /// </summary>
    public void Update()
    {
        // Once quitting is both requested and allowed, the frame stops here and nothing else
        // updates.
        if (_isEnableQuit && _isRequestQuit)
        {
            _isQuitComplete = true;
            return;
        }


        PreUpdate();
        if (_curGamePhase != null)
        {
            if (_curGamePhase._func != null)
            {
                _curGamePhase._func();
            }
        }
        UpdateBgm();

        Singleton<BossModelManager>.Instance.Update();

        Singleton<CharacterModelManager>.Instance.Update();

        _gameStateController.Update();
        _mapFramework.Update();
        _gameObjectController.Update();
        UpdateEffect();
        this.EffectGenerator.UpdateFrame();         // エフェクトの更新
        _breakPartsController.Update();
        PostUpdate();
    }

    #region UpdateBouGM
    /// <summary>
    /// In WAIT the timer runs each frame. When it stops, the mode's BGM starts looping if its id is
    /// inside BGMTagEnum.TagTable, and the status becomes PLAYING even when the id is out of range.
    /// </summary>
    private void UpdateBgm()
    {
        switch (_bgmStat)
        {
            case BGMStatus.NONE:
                break;
            case BGMStatus.WAIT:
                _bgmTimer.Update();
                if (_bgmTimer.IsStop())
                {
                    Property.GameModeSettingParamBase mode = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();

                    int bgmId = mode.GetBgmId();
                    if (0 <= bgmId && bgmId < BGMTagEnum.TagTable.Length)
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(BGMTagEnum.TagTable[bgmId], true);
                    
                    _bgmStat = BGMStatus.PLAYING;
                }
                break;
            case BGMStatus.PLAYING:
                break;
        }        
    }
    #endregion

    /// <summary>
    /// The playing state's pre-update runs before queued events are handled.
    /// </summary>
    private void PreUpdate()
    {
        StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
        if (statePlaying != null)
        {
            statePlaying.PreUpdate();
        }
        ProcessNotify();
    }

    private void PostUpdate()
    {
        // Adds come before moves so that a minion created and moved in the same frame exists when
        // it is moved, and deletions run last.
        ExecAddObjectToController();
        MoveMinionsToOther();
        _gameObjectController.ExecDeleteGameObject();


        // While playing, the score log gets an interval record and the quest is checked. A success
        // posts MISSION_ACCOMPLISHED, except for two course ids that post BOSS_EXIT_START instead;
        // a failure posts MISSION_FAILURE. Both are handled in the next frame's ProcessNotify.
        if (_isPlaying)
        {
            _gamePlayInfo.ScoreMng.NotifyRecordScore(GamePlayScore.ScoreLogType.Interval, _gamePlayInfo.GetProgressTime(false));
            if(Singleton<QuestController>.Instance.IsWorking())
            {
                Singleton<QuestController>.Instance.Update();

                if (Singleton<QuestController>.Instance.CheckMission() == QuestController.CheckRet.SUCCEED ||
                    Singleton<QuestController>.Instance.CheckMission() == QuestController.CheckRet.FAILURE)
                {
                    if (Singleton<QuestController>.Instance.CheckMission() == QuestController.CheckRet.SUCCEED)
                    {
                        int cid = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
                        if(cid!=16007 && cid!=15011)//最終コースか
                        {
                            Notify(NotifyLabel.MISSION_ACCOMPLISHED);
                        }
                        else
                        {
                            Notify(NotifyLabel.BOSS_EXIT_START);
                        }
                        
                    }
                    else
                    {
                        Notify(NotifyLabel.MISSION_FAILURE);
                    }
                }
            }
        }

        // A pending map change is applied only while playing. The map index changes first, then
        // the characters are told, then the resolution request is applied. Only the flag is reset
        // here; the diff is left for OnMoveMapComplete.
        if (_isPlaying &&
            _requestChangeMapFlag != ChangeMapFlag.NONE)
        {
            ChangeNextMap(_requestChangeMapDiff, _requestChangeMapFlag);
            OnCharacterStartMoveMap(_requestChangeMapFlag);
            SingletonMonoBehaviour<RenderTextureManager>.Instance.ApplyResolutionRequest();

            _requestChangeMapFlag = ChangeMapFlag.NONE;
        }
    }



    #region ゲームイベント通知

    /// <summary>
    /// Labels with this bit set end the game: ProcessNotify clears _isPlaying for them. TIME_OVER
    /// is 0x10001 and the labels after it count up from there, so they all carry the bit, while the
    /// labels before it are small values without it.
    /// </summary>
    private const int END_GAME_FLAG = 0x00010000;

    public enum NotifyLabel
    {
        NONE = 0,

        
		COURCE_SELECTED,		//コース遷移がはじまった
		LOADING_COMPLETE,
		SETTING_START,			//コース設定開始
		NEW_SKIN_SELECTED,	//新しいスキンを選んだ
        SKIN_CHANGE_COMPLETE,		//コース設定 & スキン生成完了
		PLAY_START,
		BOSS_APPEAR_END,
		READY_GO,				//スタートした
		MOVE_MAP_COMPLETE,		//別の面に移った
        POWERUP_START,			//パワーアップした
        POWERUP_END,			//パワーアップ終わった
        SERIAL_EAT_3D_START,	//連続食べ開始
        SERIAL_EAT_3DSP_START,	//連続食べ開始SP
        SERIAL_EAT_END,			//連続食べ終わり
        EXTEND_PACMAN,			//ボーナス得た
        EXTEND_PACMAN_BOSS,     //ボーナス得た(対ボス戦)
		MAP_DESTROY_START,		//マップ破壊開始
		MAP_DESTROY_END,		//マップ破壊終わり
        FORCE_KILL_START,
        FORCE_KILL_END,
        GAMEOVER_FIREWORKS,

        QUIT_GAME,

        //ここから先はゲーム終わるやつ
		TIME_OVER = 0x00010001,	//時間が尽きた
		NO_PACMAN,				//パックマンがいなくなった
		DESTRUCTION_BY_BOSS,	//ボスに破壊された
		MISSION_ACCOMPLISHED,
        MISSION_FAILURE,
		GAMEOVER_COMPLETE,		//ゲーム画面終わることができる
        

        BOSS_EXIT_START,
        BOSS_EXIT_END,			//ボス退場終了
        DEMO_PLAY_END,          //デモ再生終了
    };

    /// <summary>
    /// ゲーム中のイベントを通知する
    /// </summary>
    /// <param name="label"></param>
    public void Notify(NotifyLabel label)
    {
        // Queues the event; it takes effect at the start of the next Update.
        _notifyList.Add(label);
    }

    /// <summary>
    /// 指定したイベントあるか
    /// 直接ではなく、途中でたまたまそのイベントが発生し、次のフレームではなくなったかもしれないので注意する
    /// </summary>
    /// <param name="label"></param>
    /// <returns></returns>
    public bool HasNotify(NotifyLabel label)
    {
        // Sees only events still waiting in the queue. Once ProcessNotify has moved them, this
        // returns false.
        foreach (NotifyLabel notify in _notifyList)
        {
            if (notify == label)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// イベントを処理する
	/// </summary>
	private void ProcessNotify()
    {
        //処理すべきイベントが無い場合は何もしない
        if (_notifyList.Count == 0 && _notifyProcList.Count == 0)
        {
            return;
        }
        //蓄積したイベントを処理対象リストに移す
        _notifyList.ForEach(label => _notifyProcList.Add(label));
        //蓄積リストを空にする
        _notifyList.Clear();

        //処理対象となるイベントを順に処理する
        foreach (NotifyLabel label in _notifyProcList)
        {
            // _isPlaying drops before the handler runs, so the end handlers already see a stopped
            // game.
            if (((int)label & END_GAME_FLAG) != 0)
            {
                _isPlaying = false;
            }
            switch (label)
            {
                case NotifyLabel.NONE:
                    break;

                case NotifyLabel.COURCE_SELECTED:
                    OnCourceSelected();
                    break;
                case NotifyLabel.LOADING_COMPLETE:
                    OnLoadingComplete();
                    break;
                case NotifyLabel.SETTING_START:
                    OnCharacterWaitStart();
                    break;
                case NotifyLabel.NEW_SKIN_SELECTED:
                    OnNewSkinSelected();
                    break;
                case NotifyLabel.SKIN_CHANGE_COMPLETE:
                    OnSkinChangeComplete();
                    break;
                case NotifyLabel.PLAY_START:
                    OnPlayerSelectStart();
                    break;
                case NotifyLabel.BOSS_APPEAR_END:
                    OnPlayStart();
                    break;
                case NotifyLabel.READY_GO:
                    OnReadyGo();
                    break;
                case NotifyLabel.MOVE_MAP_COMPLETE:
                    OnMoveMapComplete();
                    break;


                case NotifyLabel.POWERUP_START:
                    OnPowerupStart();
                    break;
                case NotifyLabel.POWERUP_END:
                    OnPowerupEnd();
                    break;

                case NotifyLabel.SERIAL_EAT_3D_START:
                    OnSerialEatStart(false);
                    break;
                case NotifyLabel.SERIAL_EAT_3DSP_START:
                    OnSerialEatStart(true);
                    break;
                case NotifyLabel.SERIAL_EAT_END:
                    OnSerialEatEnd();
                    break;
                case NotifyLabel.EXTEND_PACMAN:
                    OnExtendPaman(false);
                    break;
                case NotifyLabel.EXTEND_PACMAN_BOSS:
                    OnExtendPaman(true);
                    break;

                case NotifyLabel.MAP_DESTROY_START:
                    MapObject mapObj = Instance.GetCurrentMapObj();
                    if (mapObj == null)
                    {
                        return;
                    }
                    MapModel mapModel = mapObj.Model;
                    if (mapModel == null)
                    {
                        return;
                    }
                    OnMapDestroyStart(mapModel ,mapObj);
                    break;
                case NotifyLabel.MAP_DESTROY_END:
                    OnMapDestroyEnd();
                    break;
                case NotifyLabel.FORCE_KILL_START:
                    OnForceKillStart();
                    break;
                case NotifyLabel.FORCE_KILL_END:
                    OnForceKillEnd();
                    break;
                case NotifyLabel.TIME_OVER:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.NO_PACMAN:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.DESTRUCTION_BY_BOSS:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.MISSION_ACCOMPLISHED:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.MISSION_FAILURE:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.GAMEOVER_COMPLETE:
                    OnGameOverEnd();
                    break;
                case NotifyLabel.BOSS_EXIT_START:
                    OnBossExitStart();
                    break;
                case NotifyLabel.BOSS_EXIT_END:
                    OnGamePlayEnd(label);
                    break;
                case NotifyLabel.DEMO_PLAY_END:
                    OnDemoPlayEnd();
                    break;
                case NotifyLabel.GAMEOVER_FIREWORKS:
                    OnFireworks();
                    break;
                case NotifyLabel.QUIT_GAME:
                    OnQuitGame();
                    break;
            }
        }

        //終わったらその処理対象リストを空にする
        _notifyProcList.Clear();
    }


    /// <summary>
    /// 各キャラクターたちを各コントローラーに割り振る
    /// </summary>
    private void ExecAddObjectToController()
    {
        // Characters go in through AddCharacter and other objects, such as trains, through
        // AddObject. The queue is then cleared.
        foreach (AddRequestObjectToController add in _addRequestedObjectList)
        {
            CharacterObject chara = add._object as CharacterObject;
            if (chara != null)
            {
                add._newController.AddCharacter(chara);
            }
            else
            {
                add._newController.AddObject(add._object);
            }
        }
        _addRequestedObjectList.Clear();
    }

    /// <summary>
    /// Queues the minion to move into train's controller at newPos.
    /// </summary>
    public void ChangeMinionsToOtherTrainObj(MinionsCharacter minions, TrainObject train,NewPosition newPos)
    {
        MoveMinionsToOtherController(minions, train.GetTrainController(),newPos);
    }

        /// <summary>
    /// ゴーストのミニオン(自分のミニオン)が別の電車へ向かったらその情報に変更する
    /// </summary>
    private void MoveMinionsToOther()
    {
        // Applies the queued minion moves. In a train, positions are taken from the leader's
        // index. For example, in [A, Leader, B] with the leader at 1, FIRST gives 0, LAST gives 3,
        // BEFORE_LEADER_LAST gives 0 and AFTER_LEADER_FIRST gives 2. The result is clamped to 0
        // through the list count, and after inserting, the minion is removed from its old
        // controller.
        foreach (MoveRequestMinionsToController move in _moveRequestedMinionsList)
        {
            bool isDestroyTrainObj = false;
            GameObjectController newController = move._newController;
            GameObjectControllerBase currController = move._object.GetParentController();
            if (newController != null)
            {
                // A request whose target is the minion's current controller does nothing.
                if (newController != currController)
                {
                    int newPos = 0;
                    MinionsCharacter minions = move._object as MinionsCharacter;
                    // A request holding something other than a minion is skipped and left in its
                    // old controller.
                    if (minions == null)
                    {
                        continue;
                    }

                    TrainController trainCtrl = newController as TrainController;
                    if (trainCtrl != null)
                    {
                        // Stays -1 when the train has no leader. BEFORE_LEADER_LAST then gives -2
                        // and AFTER_LEADER_FIRST gives 0, and the clamp below keeps both inside
                        // the list.
                        int ghostLeaderIdx = -1;
                        for (int i = 0; i < trainCtrl.GetGameObjectNum(); i++)
                        {
                            GameObjectBase o = trainCtrl.GetGameObjectList()[i];
                            if (o.GetObjType() == Define.ObjType.GhostLeader)
                            {
                                ghostLeaderIdx = i;
                                break;
                            }
                        }


                        switch (move._newPos)
                        {
                            case NewPosition.FIRST:
                                newPos = 0;
                                break;
                            case NewPosition.LAST:
                                newPos = trainCtrl.GetGameObjectList().Count;
                                break;
                            case NewPosition.BEFORE_LEADER_FIRST:
                                newPos = 0;
                                break;
                            case NewPosition.BEFORE_LEADER_LAST:
                                newPos = ghostLeaderIdx - 1;
                                break;
                            case NewPosition.AFTER_LEADER_FIRST:
                                newPos = ghostLeaderIdx + 1;
                                break;
                            case NewPosition.AFTER_LEADER_LAST:
                                newPos = trainCtrl.GetGameObjectList().Count;
                                break;
                        }
                        newPos = Math.Max(0, newPos);
                        newPos = Math.Min(trainCtrl.GetGameObjectList().Count, newPos);
                       
                        // The minion's next controller is cleared and it now belongs to this
                        // train's TrainObject.
                        trainCtrl.InsertCharacter(minions, newPos);
                        minions.SetNextController(null);
                        minions.SetParentTrainObject(trainCtrl.GetParentTrainObject());
                    }
                    else
                    {

                        // Outside a train there is no leader, so every FIRST value means the front
                        // and every LAST value means the end.
                        switch (move._newPos)
                        {
                            case NewPosition.FIRST:
                            case NewPosition.BEFORE_LEADER_FIRST:
                            case NewPosition.AFTER_LEADER_FIRST:
                                newPos = 0;
                                break;
                            case NewPosition.LAST:
                            case NewPosition.BEFORE_LEADER_LAST:
                            case NewPosition.AFTER_LEADER_LAST:
                                newPos = newController.GetGameObjectList().Count;
                                break;
                        }

                        newPos = Math.Max(0, newPos);
                        newPos = Math.Min(newController.GetGameObjectList().Count, newPos);
                        newController.InsertCharacter(minions, newPos);
                        minions.SetNextController(null);
                    }
                    isDestroyTrainObj = true;
                }
            }

            // Removal from the old controller happens only after the insertion succeeded, so the
            // minion is never left without a controller.
            if (isDestroyTrainObj && currController != null)
            {
                currController.DelObject(move._object, true);
            }
        }

        // Every request is consumed, including skipped ones.
        _moveRequestedMinionsList.Clear();
    }

    /// <summary>
    /// 設定中の処理
    /// </summary>
	protected void UpdateSetting()
	{
		// While the skin loads, only the UI is updated.
		_gamePlayInfo.UpdateUI();
	}

	private void OnCourceSelected()
	{
        // A pending quit is completed here, before any loading starts.
        if (_isRequestQuit)
        {
            _isEnableQuit = true;
            _isQuitComplete = true;
            return;
        }

		// Resets the map framework and the play info for the selected course, copies the course
		// rule into the game settings, cancels any running mission and enters the loading phase.
		_mapFramework.Init();
        int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        _gamePlayInfo.Init(courceId);

        GameTuningParam tuning =
            SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        GameTuningParamCource cource = tuning.GetTuningParamCource(courceId);


        Singleton<Property>.Instance.GameSetting.Rule = cource.GetGameRule();


        Singleton<QuestController>.Instance.CancelMission();
		_isLoading = true;
		SetPhase(GamePhase.LOADING_COURCE);
	}

    /// <summary>
    /// 制限時間等の初期化
    /// </summary>
    public void InitTimer()
    {
        // Resets lives and bombs, then sets the countdown in frames. Score attack uses the course
        // time, or 300 seconds without course data. For example, 180 seconds at 60 frames per
        // second gives 10800 frames.
        _gamePlayInfo.ResetZanki();
        _gamePlayInfo.ResetBombStock();

        int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();

        GameTuningParam g_tuning =
            SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);
	

		switch(Singleton<Property>.Instance.GameSetting.Mode)
		{
				case Property.GameSettingParam.GameMode.SCORE_ATTACK:
                    {
                        int time = 300 * (int)GlobalTimer.GetFramePerSec();
                        if (cource != null)
                        {
                            time = cource.time * (int)GlobalTimer.GetFramePerSec();
                        }
                        _gamePlayInfo.GetTimer().InitCountDown(time);
                        _gamePlayInfo.InitProgressTimer();
                    }
					break;
				case Property.GameSettingParam.GameMode.ADVENTURE:
                    {
                        // Adventure starts from 300 seconds, then uses the quest goal under the
                        // TIME rule or the course time otherwise. A per-map timer overrides both.
                        // Non-tutorial practice on the TIME rule is then stretched by the practice
                        // rate.
                        GameTuningParamGameRule ruleTuning = _gamePlayInfo.GetTuningParamGameRule();
                        GameTuningParamMap mapTuning = _gamePlayInfo.GetTuningParamMap(0);
                        int time = 300 * (int)GlobalTimer.GetFramePerSec();
                        if (cource != null)
                        {
                            if (cource.GetGameRule() == Property.GameSettingParam.GameRule.TIME)
                            {
                                time = Singleton<QuestController>.Instance.GetGoalValue(Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty()) * (int)GlobalTimer.GetFramePerSec();
                            }
                            else
                            {
                                time = cource.time * (int)GlobalTimer.GetFramePerSec();
                            }

                            if (ruleTuning != null && ruleTuning.isMapTimer == true)
                            {
                                // Per-map times are looked up by difficulty, except under the BOSS
                                // rule, which always uses difficulty 0.
                                int difficultId = 0;
                                if (cource.GetGameRule() != Property.GameSettingParam.GameRule.BOSS)
                                {
                                    //ボスルール以外で制限時間をマップごとに持ってる場合は、難易度を見る
                                    difficultId = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
                                }

                                time = mapTuning.GetMapRemainTimeByDifficulty(difficultId);
                            }

                            //時間制ならブラシ掛け数に伴って、制限時間を延長する
                            if (cource.GetGameRule() == Property.GameSettingParam.GameRule.TIME)
                            {
                                if(cource.IsTutorial()==false)
                                {
                                    if (Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice() == true)
                                    {
                                        // For example, 120 seconds at a rate of 1.5 becomes 180
                                        // seconds; the result is cut down to whole frames.
                                        time = (int)(time * g_tuning._AdvPracticeTimeExpandRate);
                                    }
                                }
                            }
                        }
                        _gamePlayInfo.GetTimer().InitCountDown(time);
                        _gamePlayInfo.InitProgressTimer();

                    }
					break;
				case Property.GameSettingParam.GameMode.NONE:
					break;
        }

    }


	/// <summary>
	/// 読み込み完了したときに呼ばれる処理
	/// </summary>
	private void OnLoadingComplete()
    {
        // A pending quit is completed here instead of starting the setup.
        if (_isRequestQuit)
        {
            _isEnableQuit = true;
            _isQuitComplete = true;
            return;
        }

        // Loading ends, the mode is told, and the first map's data is set up.
        _isLoading = false;
        _parentMode.Notify(ModeGame.NotifyLabel.LOAD_COURCE_END);

		_mapFramework.SetupData(0);
        // On the first load only, the player, the starting ghosts, a skipped-demo boss and the
        // game cameras are created.
        if (!_isFirstSetupComplete)
        {
            CreatePacman();

            int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            GameTuningParam g_tuning =
               SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);
            //デモのソロ回避

            bool isSoloDontAppear = false;
            if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
            {
                if (cource.advAreaId == 0 || cource.advAreaId == 1)//ドット１で始めるエリアだからね
                {
                    isSoloDontAppear = true;
                }
            }

            if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
            {
                isSoloDontAppear = true;
            }
            // With isSoloDontAppear set, ghosts are built from the map tuning through the
            // game-start path. Otherwise all four color trains are created.
            if (isSoloDontAppear)
            {
                OnCharacterStartMoveMap(ChangeMapFlag.NONE);
            }
            else
            {
                CreateGhost(GhostCharacterBase.ColorType.kAkabei);
                CreateGhost(GhostCharacterBase.ColorType.kPinky);
                CreateGhost(GhostCharacterBase.ColorType.kAosuke);
                CreateGhost(GhostCharacterBase.ColorType.kGuzuta);
            }

            // When the demo is shown instead, the boss is created later by
            // OnCharacterBossAppearStart.
            if (cource.IsBossAppear())
            {
                //デモスキップをしても、デモスキップ用の制御を行うために必要
                if (cource.IsSkipBossDemo(false))
                {
                    CreateBoss();
                }
            }

            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR, true);
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_MAZE, true);
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.TUNNEL, true);
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.MAZE, true);
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.CHARA, true);
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, true);
		}

        // スキンチェック
        bool isCourceChanged = true;

        // A last course id of 0 counts as a new course.
        if (Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetLastCourceId() != 0)
        {
            if (Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetLastCourceId() == 
                Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId())
            {
                isCourceChanged = false;
            }
        }

        // In a replay, the record header decides mode, rule, course, skins, camera and BGM, and it
        // supplies the high score and recorded input. Ranking board records come from the score
        // board, score attack records from saved replays, and demos from demo records.
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            ReplayRecord record = null;
            switch (Singleton<Property>.Instance.ReplayParam.ReplayModeType)
            {
                case Property.ReplayParamData.ReplayType.RANKINGBOARD:
                    record = UI.ModeScoreBoard.msReplayRecord;
                    break;
                case Property.ReplayParamData.ReplayType.SCORE_ATTACK:
                    record = Singleton<Property>.Instance.GetReplayRecord(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId());
                    break;
                case Property.ReplayParamData.ReplayType.ATRACT_DEMO:
                case Property.ReplayParamData.ReplayType.SA_DEMO:
				case Property.ReplayParamData.ReplayType.ADV_DEMO:
                    record = Singleton<Property>.Instance.GetDemoReplayRecord(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId());
                    break;
            }

            ReplayRecord.HeaderInfo headerInfo = record.Info;
            int courceId = headerInfo._courceId;

            GameTuningParam g_tuning =
                SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);

            Singleton<Property>.Instance.GameSetting.Mode = cource.GetGameMode();
            Singleton<Property>.Instance.GameSetting.Rule = cource.GetGameRule();
            Property.GameModeSettingParamBase mode = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();

            mode.SetCourceId(courceId);
            if (cource.IsBossAppear())
            {
                mode.SetBossSkinTableId(cource.defBossSkinId);
            }
            mode.SetCharaSkinTableId(headerInfo._charaSkinTableId);
            mode.SetMazeSkinTableId(headerInfo._mazeSkinTableId);
            mode.SetBgSkinTableId(headerInfo._bgSkinTableId);
            mode.SetSlantTypeTableId(headerInfo._cameraId);
            mode.SetBgmId(headerInfo._bgmId);

            _gamePlayInfo.ScoreMng.NotifyOverrideReplayHighScore(headerInfo._startHighScore);

            GetGamePlayInput().SetInputRecordData(record.GetInputRecordTime(),
                                    record.GetInputRecordSize(), record.GetInputRecordData());
        }
        else if (!isCourceChanged)
        {
            // Same course again: the current skin, BGM and slant are set again, the skybox is
            // reset and resumed, effects are rebuilt and the game light is set up.
            Property.GameModeSettingParamBase mode = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();

            mode.SetBgSkinId(mode.GetBgSkinId());
            mode.SetBgmId(mode.GetBgmId());
            mode.SetSlantTypeId(mode.GetSlantTypeId());
            Instance.SetSlantType(mode.GetSlantTypeId());

            SkyboxController ctrl = SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController();
            if (ctrl != null)
            {
                ctrl.ParameterReset();
                ctrl.Resume();
            }
            
            // 連続食べ表現変わるかも
            SetupEffect();

            SingletonMonoBehaviour<LightManager>.Instance.SetupGameLight();
        }
        else
        {
            // A new course: table ids come from the saved per-course records for the current mode
            // and default to -1 when there is none. The boss skin is applied only on courses with
            // a boss.
            int charaSkinTableId = -1;
            int mazeSkinTableId = -1;
            int bgSkinTableId = -1;
            int bossSkinTableId = -1;
            int bgmId = -1;
            int slantId = -1;

            int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            if(Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
            {
                GameRecords.SAParam param = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(courceId);
                if(param != null)
                {
                    charaSkinTableId = param.CharaSkinTableId;
                    mazeSkinTableId = param.MazeSkinTableId;
                    bgSkinTableId = param.BgSkinTableId;
                    bossSkinTableId = param.BossSkintableId;
                    bgmId = param.BgmId;
                    slantId = param.SlantTypeId;
                }
            }
            else
            {
                GameRecords.AdvParam param = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().GetAdvParam(courceId);
                if (param != null)
                {
                    charaSkinTableId = param.CharaSkinTableId;
                    mazeSkinTableId = param.MazeSkinTableId;
                    bgSkinTableId = param.BgSkinTableId;
                    bossSkinTableId = param.BossSkintableId;
                    bgmId = param.BgmId;
                    slantId = param.SlantTypeId;
                }
            }

            Property.GameModeSettingParamBase mode = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();
            GameTuningParam g_tuning =
                SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);
            if (cource.IsBossAppear())
            {
                mode.SetBossSkinTableId(bossSkinTableId);
            }
            mode.SetCharaSkinTableId(charaSkinTableId);
            mode.SetMazeSkinTableId(mazeSkinTableId);
            mode.SetBgSkinTableId(bgSkinTableId);
            mode.SetSlantTypeTableId(slantId);
            mode.SetBgmTableId(bgmId);
            SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(true);
        }

        // The skin change begins; it ends when SKIN_CHANGE_COMPLETE arrives.
        SetPhase(GamePhase.SETTING);
        OnNewSkinSelected();
    }

    /// <summary>
    /// キャラクターをセットアップする（次コース用に）
    /// </summary>
    public void SetupCharaModel()
    {
        // Sets up models for main-list characters and trains. Train members sit in train
        // controllers and are not visited here.
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara != null)
            {
                chara.SetupModel();
            }
            TrainObject train = o as TrainObject;
            if (train != null)
            {
                train.SetupModel();
            }
            
        }

    }
    /// <summary>
    /// ボス以外のキャラクターの３Dをリリースする（次コース移動用に）
    /// </summary>
    public void ReleaseCharaModel()
    {
        // Releases every model except the boss and its minions, including the trains' models.
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            CharacterObject chara = o as CharacterObject;
            if (chara != null && 
                chara.GetObjType() != PCE2.Define.ObjType.Boss && chara.GetObjType() != PCE2.Define.ObjType.BossMinions)
            {
                chara.ReleaseModel();
            }
        }

        foreach (TrainObject train in _trainObjectList)
        {
            train.ReleaseModel();
        }
    }

    /// <summary>
    /// ボスキャラクターの３Dをリリースする（次コース移動用に）
    /// </summary>
    public void ReleaseBossModel()
    {
        // Releases the boss models and unregisters everything from the boss model manager.
        foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
        {
            BossCharacterBase chara = o as BossCharacterBase;
            if (chara != null)
            {
                chara.ReleaseModel();
            }
        }

        Singleton<BossModelManager>.Instance.UnregisterAll();
    }

    /// <summary>
    /// Quitting is disallowed while the skin changes, so a quit request waits for
    /// OnSkinChangeComplete.
    /// </summary>
    private void OnNewSkinSelected()
    {
        _isSkinChangeWorking = true;
        _isLoading = true;
        _isEnableQuit = false;
    }

    /// <summary>
    /// Quitting is allowed again before the quit check, so a pending quit completes right here.
    /// </summary>
    private void OnSkinChangeComplete()
    {
        _isEnableQuit = true;
        if (_isRequestQuit)
        {
            _isQuitComplete = true;
            return;
        }

        _isSkinChangeWorking = false;
        _isLoading = false;

        // The model, map character and tunnel setup below runs only once per session.
        if (_isFirstSetupComplete)
        {
            return;
        }

        // モデルの生成
        Singleton<CharacterModelManager>.Instance.CreateMapObject();
        _parentMode.Notify(ModeGame.NotifyLabel.SKIN_LOAD_END);
        _mapFramework.SetupMapCharacterModel(0);
        // ワープトンネルカメラの設定
        Singleton<MapModelManager>.Instance.SetVisibleTunnel(true);
        _isFirstSetupComplete = true;
    }

    /// <summary>
    /// Chooses between the boss appearance demo and starting play. SA and ADV demos and score
    /// replays load their recorded input here. An adventure boss demo replay or a normal adventure
    /// game checks for a boss, and play starts with the demo when the course has a boss and does
    /// not skip its demo.
    /// </summary>
    private void OnPlayerSelectStart()
    {
		bool isBossOnly = false;
        int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        bool isBossAppear = false;

        // デモリプレイ
        if (Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.SA_DEMO ||
            Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.ADV_DEMO)
        {
            ReplayRecord record = Singleton<Property>.Instance.GetDemoReplayRecord(courceId);
            _gamePlayInfo.ScoreMng.NotifyOverrideReplayHighScore(record.GetStartHighScore());
            GetGamePlayInput().SetInputRecordData(record.GetInputRecordTime(),
                                    record.GetInputRecordSize(), record.GetInputRecordData());

            if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE
                && Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS)
            {
                isBossAppear = true;
            }
        }
        // スコアリプレイ
        else if (Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.SCORE_ATTACK)
        {
            ReplayRecord record = Singleton<Property>.Instance.GetReplayRecord(courceId);
            _gamePlayInfo.ScoreMng.NotifyOverrideReplayHighScore(record.GetStartHighScore());
            GetGamePlayInput().SetInputRecordData(record.GetInputRecordTime(),
                                    record.GetInputRecordSize(), record.GetInputRecordData());
        }
        else if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
        {
            isBossAppear = true;
        }
        
        // ボス出現中のチェック
		if (isBossAppear)
		{
			GameTuningParam g_tuning =
				SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);

            if (cource.IsBossAppear())
            {
                if (!cource.IsSkipBossDemo(false))
                {
                    isBossOnly = true;
                }
            }
        }

        // ボスデモに移行する
		if (isBossOnly)
		{
			OnCharacterBossAppearStart();
            _gamePlayInfo.NotifyStartBossAppear();
        }
        // ゲーム開始
        else
        {
            OnPlayStart();
        }
        
    }

    /// <summary>
    /// Enters PLAYING, lays out ghosts for the map with the game-start path and starts the timers.
    /// The saved clear count is loaded when there is no restart point or the course changed. The
    /// last course id is updated at the end, so the next load of the same course counts as
    /// unchanged.
    /// </summary>
    private void OnPlayStart()
    {
        _isEnablePause = true;
        SetPhase(GamePhase.PLAYING);
        OnCharacterStartMoveMap(ChangeMapFlag.NONE);
        
        SingletonMonoBehaviour<SoundManager>.Instance.StartEffect(SoundEffectEnum.SoundEffect.Reset);

        // ゲームタイマー、スコアタイマー開始
        _gamePlayInfo.NotifyStart();

		int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        int lastCourceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetLastCourceId();

        if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.NONE ||
            courceId != lastCourceId)
        {
            if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
            {
                GameRecords.AdvParam param = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
                if (param != null)
                {
                    Singleton<Property>.Instance.MiscData.ClearCount = param.ClearCount;
                }
            }
            else
            {
                GameRecords.SAParam param = Singleton<QuestController>.Instance.GetGameRecords().GetSaParam(courceId);
                if (param != null)
                {
                    Singleton<Property>.Instance.MiscData.ClearCount = param.ClearCount;
                }
            }
        }

        Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetLastCourceId(courceId);
    }


    /// <summary>
    /// True when any of the listed system buttons was pressed this frame.
    /// </summary>
    public bool IsPressedDemoReplayCancelButton()
    {
        if (Pce2Input.SystemInput.IsTrig(SystemInputLabel.OK)
            || Pce2Input.SystemInput.IsTrig(SystemInputLabel.CANCEL)
            || Pce2Input.SystemInput.IsTrig(SystemInputLabel.RU)
            || Pce2Input.SystemInput.IsTrig(SystemInputLabel.RL)
            || Pce2Input.SystemInput.IsTrig(SystemInputLabel.PAUSE)
            || Pce2Input.SystemInput.IsTrig(SystemInputLabel.SELECT))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ends a demo replay once. Attract and SA demos end when progress time reaches the course's
    /// demo length, and any demo ends when a cancel button is pressed. Nothing runs outside replay
    /// mode.
    /// </summary>
    private void UpdateDemoReplay()
    {
        if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            return;
        }

        if (_isDemoPlayEnd)
        {
            return;
        }

		if (Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.ATRACT_DEMO
			|| Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.SA_DEMO)
		{
			int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			float demoTimeSec = Singleton<Property>.Instance.GetDemoReplayTimeSec(courceId);

			if (_gamePlayInfo.GetProgressTimer(true).GetTimeInSec() >= demoTimeSec)
			{
				_isDemoPlayEnd = true;
			}
        }

        if (IsPressedDemoReplayCancelButton())
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
            _isDemoPlayEnd = true;
        }

		// The early return above skips this once _isDemoPlayEnd is set, so DemoPlayEnd is sent
		// only once.
		if (_isDemoPlayEnd)
		{
            ModeManager.SEventParam evtParam = new ModeManager.SEventParam();
            evtParam.type = ModeManager.EventType.DemoPlayEnd;
            SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref evtParam);
        }
    }


    /// <summary>
    /// ゲーム中の処理
    /// </summary>
    private void UpdatePlaying()
    {
        // The demo check runs even before play starts; the play updates run only while _isPlaying
        // is true.
        UpdateDemoReplay();
		
		if (_isPlaying)
		{
			_gamePlayInfo.Update();
            _gamePlayInfo.UpdateGameTimer();
            UpdateGhostSound();

            QuestController.NotifySleepingGhostNum(GetSleepGhostNum());
        }
    }

    /// <summary>
    /// Starts live play: the BGM waits for the course delay, the timers and input start, and the
    /// HUD may show the countdown. In non-replay games the play count is increased. Adventure also
    /// starts quest checking and records the difficulty.
    /// </summary>
    private void OnReadyGo()
    {
        // ステージはじめに必ずクリアなしにしておく
        Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.NONE;

        _isPlaying = true;

        Property.GameModeSettingParamBase mode = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();
        int courceId = mode.GetCourceId();
        GameTuningParam g_tuning =
            SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        GameTuningParamCource cource = g_tuning.GetTuningParamCource(courceId);
        int bgmDelay = cource.GetBgmStartDelay();

        _bgmStat = BGMStatus.WAIT;
        _bgmTimer.InitCountDown(bgmDelay, true);

        _gamePlayInfo.StartTimer();
        _gamePlayInput.Start();

		// カウントダウン表示
		DisplayGame.Controll ctrl = GetHudControll();
		if(ctrl != null) {
			ctrl.MayDrawCountdown = true;
		}

		if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
        {
            Singleton<QuestController>.Instance.StartCheck();

            GameRecords.AdvParam param = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
            if (param != null)
            {
                if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                {
                    param.PlayCount += 1;
                }
                // Practice is stored as 0 and other difficulties as difficulty + 1, so difficulty
                // 2 is stored as 3.
                param.Difficulty = (mode.IsPractice() ? 0 : Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty() + 1);
            }
        }
        else
        {
            GameRecords.SAParam param = Singleton<QuestController>.Instance.GetGameRecords().GetSaParam(courceId);
            if (param != null)
            {
                if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                {
                    param.PlayCount += 1;
                }
            }
        }
    }

    /// <summary>
    /// Moves the map index by diff. A negative diff stops at 0, and 0 does nothing. Going past the
    /// last map either accomplishes the mission (clear by last fruit, or the adventure TIME rule),
    /// loops to 0, or leaves the map unchanged. For example, with 5 maps, index 3 and diff 2, the
    /// target 5 is past the end.
    /// </summary>
    public void ChangeNextMap(int diff, ChangeMapFlag flag)
    {
        int mapIndex = _gamePlayInfo.MapIndex;
        if (diff < 0)
        {
            mapIndex = Math.Max(0, mapIndex + diff);
        }
        else if (diff > 0)
        {
            bool isLoopMap = false;
            GameTuningParamGameRule ruleTuning = GetGamePlayInfo().GetTuningParamGameRule();
            if (ruleTuning != null)
            {
                //最後のフルーツを食べると終了するルール
                if (!Singleton<QuestController>.Instance.IsMission() 
                        && ruleTuning.isClearByEatLastFruit && (mapIndex + diff) >= _mapFramework.GetMapObjectNum())
                {
                    Notify(NotifyLabel.MISSION_ACCOMPLISHED);
                    StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
                    if (statePlaying != null)
                    {
                        statePlaying.Notify(StateGamePlaying.NotifyLabel.GAME_END);
                    }

                    return;
                }

                if (ruleTuning.isLoopMap)
                {
                    isLoopMap = true;
                }
            }
            
            if (isLoopMap && (mapIndex + diff) >= _mapFramework.GetMapObjectNum())
            {
                mapIndex = 0;
            }
            else
            {
                mapIndex += diff;

                if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
                {
                    if (!Singleton<QuestController>.Instance.IsMission()
                            && Singleton<QuestController>.Instance.GetRuleId() == QuestController.ReceivedRule.TIME
                            && mapIndex >= _mapFramework.GetMapObjectNum())
                    {
                        Notify(NotifyLabel.MISSION_ACCOMPLISHED);
                        StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
                        if (statePlaying != null)
                        {
                            statePlaying.Notify(StateGamePlaying.NotifyLabel.GAME_END);
                        }
                        return;
                    }
                }
                if(mapIndex >= _mapFramework.GetMapObjectNum())
                {
                    return;
                }
            }
        }
        else
        {
            return;
        }

        // AccumMapIndex grows by diff even when the index loops to 0. The speed index is capped at
        // the last map, so 7 with 5 maps gives 4.
        _gamePlayInfo.MapIndex = mapIndex;

        _gamePlayInfo.AccumMapIndex += diff;
        int one_fourth_map = System.Math.Min(_gamePlayInfo.AccumMapIndex, _mapFramework.GetMapObjectNum() -1 );
        _gamePlayInfo.SetMapIndexForSpeed(one_fourth_map);

        
        _mapFramework.SetMapIndex(mapIndex);
        _mapFramework.SetMapChangeFlag(flag);

        if (Singleton<QuestController>.Instance.GetRuleId() == QuestController.ReceivedRule.BOSS)
        {
            // Under the BOSS rule, the quest is told how many mazes remain, minus one.
            QuestController.NotifyBossMazeRest(GetMapFramework().GetRestMapNum() - 1);
        }

        // 場面変更効果音
        if (flag == ChangeMapFlag.OTHER_FLOOR || flag == ChangeMapFlag.OTHER_FLOOR_REV)
        {
            Pce2Input.SetVibrate(Pce2Input.VibrateType.MOVE_OTHER_MAP);
            StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
            if (statePlaying != null)
            {
                statePlaying.Notify(StateGamePlaying.NotifyLabel.MOVE_MAP);
            }

            // スカイボックス
            SkyboxController ctrl = SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController();
            if (ctrl != null)
            {
                ctrl.MazeUpdate();
            }

            if (flag == ChangeMapFlag.OTHER_FLOOR_REV)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.StageUpdateL2);
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.StageUpdateL);
            }
        }
        else
        {
            SetChangeOtherMapType(ChangeOtherMapType.TYPE_DEFAULT);
            StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
            if (statePlaying != null)
            {
                statePlaying.Notify(StateGamePlaying.NotifyLabel.MOVE_MAP);
            }

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.StageUpdateS);
        }
    }

   
    /// <summary>
    /// Finishes a map change. Characters get the matching end message, and after an other-floor
    /// move the map that was left is released. Its index is current minus _requestChangeMapDiff,
    /// wrapped for forward moves: after looping from 4 to 0 with 5 maps, -1 becomes 4. The map
    /// model is released only when the two maps use different models.
    /// </summary>
    private void OnMoveMapComplete()
    {
        if (_mapFramework.GetMapChangeFlag() == ChangeMapFlag.OTHER_FLOOR || _mapFramework.GetMapChangeFlag() == ChangeMapFlag.OTHER_FLOOR_REV)
        {
            Pce2Input.StopVibrate();
            foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
            {
                PacmanCharacter pacman = o as PacmanCharacter;
                if (pacman != null)
                {
                    pacman.Notify(NotifyMessage.MoveOtherMapEnd);
                    continue;
                }

                TrainObject train = o as TrainObject;
                if (train != null)
                {
                    train.Notify(NotifyMessage.MoveOtherMapEnd);
                    continue;
                }
                
                GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost != null)
                {
                    ghost.Notify(NotifyMessage.MoveOtherMapEnd);
                    continue;
                }
                
                BossCharacterBase boss = o as BossCharacterBase;
                if (boss != null)
                {
                    boss.Notify(NotifyMessage.MoveOtherMapEnd);
                    continue;
                }
                
            }

            int restoreMapIndex = _mapFramework.GetMapIndex() - _requestChangeMapDiff;
            if (_requestChangeMapDiff > 0)
            {
                if (restoreMapIndex < 0)
                {
                    restoreMapIndex = _mapFramework.GetMapObjectNum() + restoreMapIndex;
                }
            }
            MapObject restoreMap = _mapFramework.GetMapObject(restoreMapIndex);

            MapObject currMap = _mapFramework.GetMapObject(_mapFramework.GetMapIndex());
            bool isSameMapModel = currMap.IsSameMapModel(restoreMap);
            _mapFramework.ReleaseMapObj(restoreMapIndex, (!isSameMapModel));
        }
        else if (_mapFramework.GetMapChangeFlag() == ChangeMapFlag.SAME_FLOOR || _mapFramework.GetMapChangeFlag() == ChangeMapFlag.SAME_FLOOR_REV)
        {
            foreach (GameObjectBase o in _gameObjectController.GetGameObjectList())
            {
                PacmanCharacter pacman = o as PacmanCharacter;
                if (pacman != null)
                {
                    pacman.Notify(NotifyMessage.MoveSameMapEnd);
                    continue;
                }

                TrainObject train = o as TrainObject;
                if (train != null)
                {
                    train.Notify(NotifyMessage.MoveSameMapEnd);
                    continue;
                }

                GhostCharacterBase ghost = o as GhostCharacterBase;
                if (ghost != null)
                {
                    ghost.Notify(NotifyMessage.MoveSameMapEnd);
                    continue;
                }
                
                BossCharacterBase boss = o as BossCharacterBase;
                if (boss != null)
                {
                    boss.Notify(NotifyMessage.MoveSameMapEnd);
                    continue;
                }
                
            }
        }

        // 共通処理

        _gamePlayInfo.NotifyMoveMapComplete();
        _mapFramework.SetMapChangeFlag(ChangeMapFlag.NONE);

        _requestChangeMapDiff = 0;

		// ボス迷路通過数増加
		QuestController.NotifyMoveMap();
    }

    #region パワーアップ
    /// <summary>
    /// パワーアップ処理開始
    /// </summary>
    private void OnPowerupStart()
    {
        // Starts power-up: the timer starts, the map's eatable items are switched off and the
        // ghost passage is shown, then the sound, the skybox and the ghosts follow.
        _gamePlayInfo.StartPowerup();
        MapObject mapObj = GetCurrentMapObj();
        if (mapObj != null)
        {
            mapObj.SetEatable(false);
            mapObj.ShowGhostPass(true);
            mapObj.ChangePowerup(true);
        }
        
        SingletonMonoBehaviour<SoundManager>.Instance.StartEffect(SoundEffectEnum.SoundEffect.IzikeStart);
        // 遷移したのでスカイボックス更新
        SkyboxController ctrl = SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController();
        if (ctrl != null)
        {
            ctrl.SetIsPowerup(true);
        }
        
        OnCharacterPowerupStart();
        
    }
    /// <summary>
    /// パワーアップ終わり
    /// </summary>
    private void OnPowerupEnd()
    {
        // Undoes OnPowerupStart in the same order and tells the ghosts that are in the field.
        _gamePlayInfo.GetPowerupTimer().Stop();
        MapObject mapObj = GetCurrentMapObj();
        if (mapObj != null)
        {
            mapObj.SetEatable(true);
            mapObj.ShowGhostPass(false);
            mapObj.ChangePowerup(false);
        }
        
        // 効果音
        SingletonMonoBehaviour<SoundManager>.Instance.StartEffect(SoundEffectEnum.SoundEffect.IzikeEnd);
        
        // 遷移したのでスカイボックス更新
        SkyboxController ctrl = SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController();
        if (ctrl != null)
        {
            ctrl.SetIsPowerup(false);
        }
        
        OnCharacterPowerupEnd();
    }
    #endregion

    /// <summary>
    /// Only the first start takes effect; a repeat while force kill is active does nothing, and the
    /// same holds for the end.
    /// </summary>
    private void OnForceKillStart()
    {
        if (!_gamePlayInfo.IsForceKill())
        {
            _gamePlayInfo.StartForceKill();
            MapObject mapObj = GetCurrentMapObj();
            if (mapObj != null)
            {
                mapObj.SetEatable(false);
            }
        }
    }

    private void OnForceKillEnd()
    {
        if (_gamePlayInfo.IsForceKill())
        {
            _gamePlayInfo.EndForceKill();
            MapObject mapObj = GetCurrentMapObj();
            if (mapObj != null)
            {
                mapObj.SetEatable(true);
            }
        }
    }

    /// <summary>連続食べ開始</summary>
    private void OnSerialEatStart(bool isSp)
    {
        // The special serial eat uses its own camera, plays two sounds and hides the tunnel. The
        // normal one picks a cheer from the climax level: row 1 when the map has 4 or more trains,
        // row 0 otherwise. For example, level 3 gives cheer1_v3 with 4 trains and cheer1_v2 with
        // fewer. The climax level must be 1 to 4.
        if (isSp)
        {
            SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kAutoEatSpecial);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.cheer2);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Jump_Air);
			// ワープトンネルカメラの設定
            Singleton<MapModelManager>.Instance.SetVisibleTunnel(false);
        }
        else
        {
            SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kAutoEatNormal);

            SETagEnum.SETag[] tbl = { SETagEnum.SETag.cheer1, SETagEnum.SETag.cheer1_v2, SETagEnum.SETag.cheer1_v3 };
            int[,] map = { { 0, 0, 1, 2 }, { 0, 1, 2, 2 } };
            int data = 0;
            if (GetGamePlayInfo().GetTuningParamMap(-1) != null && GetGamePlayInfo().GetTuningParamMap(-1).GetTrainNum() >= 4)
            {
                data = 1;
            }
            SingletonMonoBehaviour<SoundManager>.Instance.Play(tbl[map[data, GetGamePlayInfo().GetSerialEatClimaxLevel() - 1]]);
            
        }
    }

    /// <summary>連続食べ終わり</summary>
    private void OnSerialEatEnd()
    {
        // ワープトンネルカメラの設定
        Singleton<MapModelManager>.Instance.SetVisibleTunnel(true);
    }

    /// <summary>
    /// A bonus gives one 1UP item. A boss bonus adds a second one with appearNumber 1, except on
    /// one course id.
    /// </summary>
    private void OnExtendPaman(bool isBoss)
    {
        Create1UPItem(isBoss);
        if (isBoss)
        {
            if (Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId() != 22191)
            {
                Create1UPItem(isBoss, 1);
            }
        }
    }

	/// <summary>
	/// マップ破壊開始
	/// </summary>
	public void OnMapDestroyStart(MapModel mapModel, MapObject mapObj)
	{
		// Stops eating on the map, hides the ghost passage and starts the break effect on the map
		// model.
		mapObj.SetEatableCookie(false);
		mapObj.SetEatable(false);

		// ゴーストの通路表示OFF
		mapObj.Model.SetVisibleGhostPass(false);

        _breakPartsController.Activate(mapModel);
    }

	/// <summary>
	/// マップ破壊終わり
	/// </summary>
	private void OnMapDestroyEnd()
	{
        _breakPartsController.End();
		
	}

	/// <summary>
	/// Handles the first end event only: it records the result, may allow a retry, shows the end
	/// HUD and plays sounds. Then it tells the playing state, updates the UI, stops input, tells
	/// the characters and disables pause. An unknown label logs an error and returns early, leaving
	/// the result NONE.
	/// </summary>
	private void OnGamePlayEnd(NotifyLabel notifyLabel)
	{
		if(_gameResult != GameResult.NONE)
		{
			//ゲームが終わっていたら何もしない
			return;
		}


        _isDemoPlayEnd = true;

		// ゲーム中表示を消す
		DisplayGame.Controll hudControll = GetHudControll();
		// The HUD is shown for real play only, not for demos.
		if (Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.ATRACT_DEMO
			&& Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.ADV_DEMO
			&& Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.SA_DEMO
            && hudControll != null)
        {
            hudControll.IsShow = true;
        }

        int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        bool isEndGameState = true;
		switch (notifyLabel)
		{
				// Time over counts as a clear in score attack. In adventure it fails an active
				// mission (with retry). Without a mission, the quest rule decides: SCORE clears,
				// TIME fails with retry, BOSS and NONE fail.
				case NotifyLabel.TIME_OVER:
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Finish);
					if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
					{
						_gameResult = GameResult.CLEARED;
						if (hudControll != null)
						{
							hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Finish);
						}

						_gamePlayInfo.NotifyClear();
                        GameRecords.SAParam SAparam = Singleton<QuestController>.Instance.GetGameRecords().GetSaParam(courceId);
                        if (SAparam != null && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                        {
                            SAparam.ClearCount += 1;
                        }
					}
					else
					{
						if (Singleton<QuestController>.Instance.IsMission() == true)
						{
							_gameResult = GameResult.FAILED;
							_retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
							if (hudControll != null)
							{
								hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
							}

							SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
						}
						else
						{
							switch(Singleton<QuestController>.Instance.GetRuleId())
							{
							case QuestController.ReceivedRule.SCORE:
								_gameResult = GameResult.CLEARED;
								if (hudControll != null)
								{
									hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Clear);
								}
								SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Clear);

								_gamePlayInfo.NotifyClear();
                                GameRecords.AdvParam ADVparam = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
                                if (ADVparam != null && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                                {
                                    ADVparam.ClearCount += 1;
                                }
								break;
							case QuestController.ReceivedRule.TIME:
								_gameResult = GameResult.FAILED;
								if (hudControll != null)
								{
									hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
								}
								_retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
								SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
								break;
							case QuestController.ReceivedRule.BOSS:
								_gameResult = GameResult.FAILED;
								if (hudControll != null)
								{
									hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
								}
								SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
								break;
							case QuestController.ReceivedRule.NONE:
								_gameResult = GameResult.FAILED;
								if (hudControll != null)
								{
									hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
								}
								break;
							}	
						}
					}
                
                    break;
			// Running out of lives always fails. In adventure, a retry is allowed for the TIME or
			// BOSS rule without a mission, or otherwise in the course areas 0 and 1.
			case NotifyLabel.NO_PACMAN:
                if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
                {
                    if (Singleton<QuestController>.Instance.IsMission() == false &&
                        (Singleton<QuestController>.Instance.GetRuleId() == QuestController.ReceivedRule.TIME ||
                         Singleton<QuestController>.Instance.GetRuleId() == QuestController.ReceivedRule.BOSS))
                    {
                        _retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
                    }
                    else
                    {
                        GameTuningParam g_tuning = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
                        GameTuningParamCource g_cource = g_tuning.GetTuningParamCource(courceId);
                        if (g_cource.advAreaId == 0 || g_cource.advAreaId == 1 )//メインエリアだけOK
                        {
                            _retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
                        }
                    }
                }
				_gameResult = GameResult.FAILED;
				if (hudControll != null)
				{
					hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
				}
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
				break;
			case NotifyLabel.DESTRUCTION_BY_BOSS:
				_gameResult = GameResult.FAILED;
				_retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
				if (hudControll != null)
				{
					hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.BossFailed);
				}
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
				break;
			// A mission clear stops all sound and records a clear. With an active mission, the
			// clear fireworks start. Otherwise, a non-boss adventure course also shows a clear
			// effect at the player's pivot and starts the fireworks.
			case NotifyLabel.MISSION_ACCOMPLISHED:
				GameTuningParam tuning =
					SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
				GameTuningParamCource cource = tuning.GetTuningParamCource(courceId);

				SingletonMonoBehaviour<SoundManager>.Instance.Stop();
				_gameResult = GameResult.CLEARED;

				if (Singleton<QuestController>.Instance.IsMission() == true)
				{
					_gameResult = GameResult.CLEARED;
					if (hudControll != null)
					{
						hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Clear);
					}
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Clear);
					StartAdvClearFireworks();
				}
				else
				{
					switch (cource.GetGameRule())
					{
						case Property.GameSettingParam.GameRule.SCORE:
							if (hudControll != null)
							{
								hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Clear);
							}
							SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Clear);
							break;
						case Property.GameSettingParam.GameRule.TIME:
							if (hudControll != null)
							{
								hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Clear);
							}
							SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Clear);
							break;
						case Property.GameSettingParam.GameRule.BOSS:
							if (hudControll != null)
							{
								hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Clear);
							}
							SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Clear);
							break;
					}

                    if (cource.GetGameMode() == Property.GameSettingParam.GameMode.ADVENTURE &&
                        cource.GetGameRule() != Property.GameSettingParam.GameRule.BOSS)
                    {
                        PacmanCharacter chr = Instance.GetCurrentPacmanChara();

                        //パックマンの足元にクリア花火を出現させる
                        if (chr.Model != null)
                        {
                            Vector3 effectPos = chr.Model.GetEffectPivot().position;
                            Instance.EffectGenerator.CreateEffect(Effect.EffectID.ADV_CLEAR, null, effectPos);
                        }
                        StartAdvClearFireworks();
                    }
				}
				_gamePlayInfo.NotifyClear();

                GameRecords.AdvParam param = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
                if (param != null && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                {
                    param.ClearCount += 1;
                }
                break;
			case NotifyLabel.MISSION_FAILURE:
				_gameResult = GameResult.FAILED;
				_retryPhaseAfterGameEnd = RetryPhase.ENABLE_RETRY;
				if (hudControll != null)
				{
					hudControll.CallEndNotify(EndNotifyCallBack, DisplayGame.Controll.EndType.Failed);
				}
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(180);	//音量フェードアウト
				break;
			// The boss exit ends with a clear and calls the end callback directly, without an HUD
			// end animation.
			case NotifyLabel.BOSS_EXIT_END:
				_gameResult = GameResult.CLEARED;
                Singleton<Property>.Instance.GameSetting.AdventureSetting.SetClearBossCourseID(courceId);
                
                this.EndNotifyCallBack();


                GameRecords.AdvParam bossparam = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
                if (bossparam != null && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
                {
                    bossparam.ClearCount += 1;
                }
				break;
			default:
				Debug.LogError("OnGameplayEnd()が不明な引数で呼ばれました(" + notifyLabel.ToString() + ")");
				return;
		}

        if (isEndGameState)
        {
            StateGamePlaying statePlaying = _gameStateController.GetCurState() as StateGamePlaying;
            if (statePlaying != null)
            {
                statePlaying.Notify(StateGamePlaying.NotifyLabel.GAME_END);
            }
        }
        _gamePlayInfo.UpdateUI();


        Debug.Log(_gamePlayInfo.GetLogString());

		// Input stops before the characters are told the game ended.
		_gamePlayInput.End();
        OnCharacterEndPlay(notifyLabel);

        _isEnablePause = false;
    }

	/// <summary>
	/// Leaves the game-over screen. Score attack also shuts down the map and objects. Outside
	/// replays, a retry restarts the game; otherwise results are stored and achievements checked.
	/// Demos then notify the mode manager, and other games tell the mode the game ended and enter
	/// RESULT1.
	/// </summary>
	private void OnGameOverEnd()
	{
        SingletonMonoBehaviour<SoundManager>.Instance.StartEffect(SoundEffectEnum.SoundEffect.Reset);

		DisplayGame.Controll hudControll = GetHudControll();
		if (hudControll != null)
		{
			hudControll.HideEndNotify();
		}
        if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
        {
            if (hudControll != null)
            {
                hudControll.IsShow = false;
            }
            _mapFramework.Term();
            _gameObjectController.Term();
        }

        if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            if (_retryPhaseAfterGameEnd == RetryPhase.RETRY_WORKING)//リトライ
            {
                _parentMode.Notify(ModeGame.NotifyLabel.RESTART_GAME);
                return;
            }

            if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
            {
                Singleton<QuestController>.Instance.StoreScoreAttackResult();
            }
            else
            {
                Singleton<QuestController>.Instance.StoreAdventureResult();
            }

            GetGamePlayInfo().CheckResultAchievement(GamePlayInfo.CheckPhase.GameEnd);
        }

        switch (Singleton<Property>.Instance.ReplayParam.ReplayModeType)
        {
            case Property.ReplayParamData.ReplayType.ATRACT_DEMO:
            case Property.ReplayParamData.ReplayType.SA_DEMO:
            case Property.ReplayParamData.ReplayType.ADV_DEMO:
                ModeManager.SEventParam evtParam;
                evtParam = new ModeManager.SEventParam();
                evtParam.type = ModeManager.EventType.DemoPlayEnd;
                SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref evtParam);
                break;
            default:
                _parentMode.Notify(ModeGame.NotifyLabel.GAME_END);
                SetPhase(GamePhase.RESULT1);
                break;
        }
	}

	/// <summary>
	/// Ignored once the game has ended. Pause is disabled, and the boss exit phase starts only when
	/// the course has a boss and does not skip the exit demo.
	/// </summary>
	private void OnBossExitStart()
	{
		if (_gameResult != GameResult.NONE)
		{
            Debug.Log("OnBossExitStart(): Error!! already GameEnd.");
            return;
        }
		
		_isEnablePause = false;

		GameTuningParamCource cource = GetGamePlayInfo().GetTuningParamCource();
		if(cource != null && cource.IsBossAppear() && !cource.IsSkipBossDemo(true))
		{
			GetGamePlayInfo().NotifyStartBossExit();
			OnCharacterBossExitStart();
			SetPhase(GamePhase.BOSS_EXIT);
		}
	}

    /// <summary>
    /// DEMO_PLAY_END needs no handling here.
    /// </summary>
    private void OnDemoPlayEnd()
    {
    }

    /// <summary>
    /// Finds the button guide by name under UICanvas and sets its bottom-right text to OK.
    /// </summary>
    private void OnFireworks()
    {
        GameObject uicanvas = GameObject.Find("UICanvas");
        ButtonDisplay buttonDisplay = uicanvas.FindObject("ButtonDisplayGroup").GetComponent<ButtonDisplay>();
        buttonDisplay.SetText(ButtonDisplayPosition.BOTTOM_RIGHT, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK"));
    }

    private void OnQuitGame()
    {
        _isRequestQuit = true;
    }

    /// <summary>
    /// Called when the HUD end animation finishes, to tell the playing state. It casts the current
    /// state to StateGamePlaying.
    /// </summary>
    private void EndNotifyCallBack()
    {
        (GetCurState() as StateGamePlaying).Notify(StateGamePlaying.NotifyLabel.END_NOTIFY_ANIMATION);
    }
    /// <summary>
    /// Finds the button guide by its scene path each time it is called.
    /// </summary>
    public void DisplayButtonGuideOK()
    {
        GameObject buttonDisplayGroupObj = GameObject.Find("UICanvas/ButtonDisplayGroup");
        ButtonDisplay buttonDisplay = buttonDisplayGroupObj.GetComponent<ButtonDisplay>();
        buttonDisplay.SetText(ButtonDisplayPosition.BOTTOM_RIGHT, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK"));
    }

    /// <summary>
    /// IsButtonBlink stays true from the start of the confirm animation until WaitDecide finishes
    /// on the UI utility's coroutine.
    /// </summary>
    public IEnumerator BlinkButtonGuideOK()
    {
        IsButtonBlink = true;

        GameObject buttonDisplayGroupObj = GameObject.Find("UICanvas/ButtonDisplayGroup");
        ButtonDisplay buttonDisplay = buttonDisplayGroupObj.GetComponent<ButtonDisplay>();
        buttonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
        yield return SingletonMonoBehaviour<UIUtility>.Instance.StartCoroutine(buttonDisplay.WaitDecide());

        IsButtonBlink = false;

    }

    /// <summary>
    /// Does nothing in replays. Showing sets the OK text; hiding clears it and plays the credit
    /// sound when bDecide is set.
    /// </summary>
    public void DisplayButtonGuideSkip(bool bShow = true ,bool bDecide = false)
    {
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            return;
        }
        GameObject buttonDisplayGroupObj = GameObject.Find("UICanvas/ButtonDisplayGroup");
        ButtonDisplay buttonDisplay = buttonDisplayGroupObj.GetComponent<ButtonDisplay>();
        
        if (bShow)
        {
            buttonDisplay.SetText(ButtonDisplayPosition.BOTTOM_RIGHT, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK"));
        }
        else
        {
            buttonDisplay.ResetText(ButtonDisplayPosition.BOTTOM_RIGHT);
            if (bDecide)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
            }
        }
    }

    public void EraseButtonGuide()
    {
        GameObject buttonDisplayGroupObj = GameObject.Find("UICanvas/ButtonDisplayGroup");
        ButtonDisplay buttonDisplay = buttonDisplayGroupObj.GetComponent<ButtonDisplay>();
        buttonDisplay.Reset();
    }
    #endregion //ゲームイベント通知

    /// <summary>
    /// States of the delayed BGM start run by UpdateBgm.
    /// </summary>
    public enum BGMStatus
    {
        NONE,
        WAIT,
        PLAYING,
    };

    #region オブジェクト制御に必要なものたち

    /// <summary>
    /// Deferred add of an object to a controller. The newPos parameter is not stored, so additions
    /// carry no position.
    /// </summary>
    private class AddRequestObjectToController
    {
        public GameObjectBase _object;
        public GameObjectController _newController;

        public AddRequestObjectToController(GameObjectBase obj, GameObjectController newController, NewPosition newPos = NewPosition.LAST)
        {
            _object = obj;
            _newController = newController;
        }
    }

    /// <summary>
    /// Deferred move of a minion, with the insert position that MoveMinionsToOther resolves.
    /// </summary>
    private class MoveRequestMinionsToController : AddRequestObjectToController
    {
        public NewPosition _newPos = NewPosition.LAST;

        public MoveRequestMinionsToController(MinionsCharacter minions, GameObjectController newController, NewPosition newPos)
            : base(minions, newController, NewPosition.LAST)
        {
            _newPos = newPos;
        }
    }

    #endregion
}
