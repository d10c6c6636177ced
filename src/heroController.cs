/*
 * Drives the player's car. Input queues lane changes as HeroMove entries, Update slides the car
 * along x toward each move's lane anchor with a tilt and a closing punch tween, and FixedUpdate
 * ramps the forward speed kept in GameState. Trigger contacts with tagged objects go to
 * collectible, armor, bust and destruction handlers, which report back through gameController. The
 * static HERO_STATE gates most handlers: only HERO_RACING accepts movement and collisions,
 * HERO_DESTROING spins the car while a two-stage explosion plays, and HeroRevived returns to
 * racing behind a timed immortal blink. Lane, speed, armor, magnet and boost state live in
 * GameState statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// HERO_DESTROING is the in-between state while the crash spin and explosions play. HERO_DESTROYED
/// is set only on the explosion callback after the first.
/// </summary>
public enum HeroState {
    HERO_RACING,
    HERO_STOPPED,
    HERO_DESTROYED,
    HERO_DESTROING
}

/// <summary>
/// One queued lane change. Side 0 moves left and 1 moves right, and laneNum is 1-based, so lane 1
/// takes its target x from LANE_ANCHOR_POINTS[0].
/// </summary>
public class HeroMove {

    public int side;
    public int laneNum;
    public float destX;

    public HeroMove(int _side, int _laneNum) {
        side = _side;
        laneNum = _laneNum;
        destX = GameParams.LANE_ANCHOR_POINTS[laneNum - 1];
    }
}

public class HeroController : NonPoolableItemController {

    /// <summary>
    /// Static so other classes can read it. Awake sets STOPPED and Start sets RACING; the crash and
    /// revive paths move it between the other values.
    /// </summary>
    public static HeroState HERO_STATE;

    /// <summary>
    /// Both punch tweens started in ResetAngleAndPunch use this name, so one StopByName halts the
    /// rotation and position punches together.
    /// </summary>
    private static string PUNCH_TWEEN_NAME = "sui_punch_rotation";

    public HeroCarInfo CarInfo { get { return carInfo_; } set { carInfo_ = value; } }

    public float CurrentSpeed { get { return currentSpeed_; } set { currentSpeed_ = value; } }

    public float RotateSpeedZ { get { return _rotateSpeedZ; } set { _rotateSpeedZ = value; } }

    private HeroCarInfo carInfo_;

    private float currentSpeed_;
    private float _rotateSpeedZ;
    /// <summary>
    /// 1-based target lane. It changes as soon as a turn is requested, so it can run ahead of the
    /// car's actual x while moves are still queued.
    /// </summary>
    private int _currentLanePos;

    private float spriteWidth;
    private float spriteHeight;

    /// <summary>
    /// FIFO of pending lane changes. Update works only on the first entry and removes it once the
    /// car reaches that entry's destX.
    /// </summary>
    private LinkedList<HeroMove> moves;

    private BoxCollider2D innerCollider;

    private tk2dSprite sprite;

    private ArmorController armorController;
    private GameObject armor;

    private ExploderController exploderController;

    public GameObject bumpAnimPrefab;
    private GameObject bumpAnim;
    private BumpAnimController bumpAnimController;

    private float _punchBaseAngleX;
    private float _speedX;
    private float _maxSpeedTreshold;

    /// <summary>
    /// Set by a turn press and cleared by TouchEnded. While it is true, further presses are ignored
    /// and Update repeats the turn each time the queue empties.
    /// </summary>
    private bool touchDown;

    protected Color transparentColor = new Color(1f, 1f, 1f, 0.5882353f);
    protected Color normalColor = new Color(1f, 1f, 1f, 1.0f);

    private HeroMove currentMove;
    /// <summary>
    /// Direction of the last move taken (0 left, 1 right). It decides which way held input repeats
    /// and which way the tilt and punch point.
    /// </summary>
    private int currentSide;

    private float boostDelta;

    /// <summary>
    /// Degrees of spin per frame during HERO_DESTROING, set to plus or minus 1 at the crash.
    /// </summary>
    private float destroyRotateAngle;

    private float incSpeedDelta;
    private float smokeDelta;
    private float waveDelta;

    /// <summary>
    /// 0 before the first explosion callback and 1 after it. HeroRevived resets it so a later crash
    /// runs both stages again.
    /// </summary>
    private int finalExplosionFlag;

    private bool tutorialBankCarDone;

    private int numOfMissedRockets;

    private void Awake() {

        base.Awake();

        // The sprite size is cached here and published to GameState, where the explosion calls
        // read it back.
        sprite = GetComponent<tk2dSprite>();

        spriteWidth = sprite.GetBounds().size.x;
        spriteHeight = sprite.GetBounds().size.y;

        GameState.HERO_SPRITE_HEIGHT = spriteHeight;
        GameState.HERO_SPRITE_WIDTH = spriteWidth;

        moves = new LinkedList<HeroMove>();
        moves.Clear();

        innerCollider = GameUtils.FindChild(gameObject, "hero_collider").GetComponent<BoxCollider2D>();

        exploderController = GetComponent<ExploderController>();
        exploderController.complexExplosionComplete = new ExploderController.ComplexExplosionComplete(ComplexExplosionComplete);

        HERO_STATE = HeroState.HERO_STOPPED;

        _currentLanePos = GameState.HERO_LANE_POS;

        RotateSpeedZ = 100f;

        // Per-car punch strength: cars 0 to 4 get 10, 8, 7, 5 and 3 degrees, and any other index
        // keeps 10.
        _punchBaseAngleX = 10.0f;
        if (GameParams.SELECTED_CAR == 0) {
            _punchBaseAngleX = 10.0f;
        }
        else if (GameParams.SELECTED_CAR == 1) {
            _punchBaseAngleX = 8.0f;
        }
        else if (GameParams.SELECTED_CAR == 2) {
            _punchBaseAngleX = 7.0f;
        }
        else if (GameParams.SELECTED_CAR == 3) {
            _punchBaseAngleX = 5.0f;
        }
        else if (GameParams.SELECTED_CAR == 4) {
            _punchBaseAngleX = 3.0f;
        }

        // Sideways speed in units per second used for sliding between lanes. Cars 0 to 4 get 140
        // to 240, and any other index gets 200.
        _speedX = 200f;
        if (GameParams.SELECTED_CAR == 0) {
            _speedX = 140f;
        }
        else if (GameParams.SELECTED_CAR == 1) {
            _speedX = 160f;
        }
        else if (GameParams.SELECTED_CAR == 2) {
            _speedX = 180f;
        }
        else if (GameParams.SELECTED_CAR == 3) {
            _speedX = 210f;
        }
        else if (GameParams.SELECTED_CAR == 4) {
            _speedX = 240f;
        }

        // Speed cap used by FixedUpdate; modes other than ENDLESS allow twice this value.
        _maxSpeedTreshold = CarsGarageController.HERO_CAR_INFOS[GameParams.SELECTED_CAR].MaxSpeed;

        armor = GameObject.Find("armor");
        armorController = armor.GetComponent<ArmorController>();
        if (PlayerFlowManager.CanShowArmor()) {
            ArmorVisible(true);
        }
        else {
            ArmorVisible(false);
        }

        // Test switch that removes both hero colliders: the inner child one and the one on this
        // object.
        if (GameParams.TEST_NO_HERO_COLLISION) {
            Destroy(innerCollider);
            Destroy(GetComponent<BoxCollider2D>());
        }
    }

    public void ArmorVisible(bool visibility) {
        armor.SetActive(visibility);
    }

    private void Start() {

        // The bump effect is parented to the car and placed half the sprite height below its
        // centre, at the bottom edge, so it follows every move.
        bumpAnim = Instantiate(bumpAnimPrefab) as GameObject;
        bumpAnim.transform.parent = gameObject.transform;
        bumpAnim.transform.localPosition = new Vector3(0f, -spriteHeight / 2f, gameObject.transform.localPosition.y - 1.0f);
        bumpAnimController = bumpAnim.GetComponent<BumpAnimController>();

        // Racing begins only here, after Awake left the hero STOPPED.
        HERO_STATE = HeroState.HERO_RACING;

        GameController.SCREEN_TOUCHED = false;

        SetHeroOnLane(GameState.HERO_LANE_POS);

        // Starting with a boost sets the speed straight to the start value and jumps to PLAY,
        // skipping the PREPARE ramp. It then applies the same immortal +1000 boost as
        // CollisionWithBoost, lasting BOOST_POWERUP_DISTANCE instead of 1000.
        if (GameState.BOOST_ACTIVE) {
            Debug.Log("GameState.BOOST_POWERUP_DISTANCE -> " + GameState.BOOST_POWERUP_DISTANCE);

            GameState.HERO_SPEED_Y = GameState.STARTING_HERO_SPEED_Y;
            gameController.SetState(GameState.State.GAME_STATE_PLAY);

            sprite.color = transparentColor;
            GameState.HERO_IMMORTAL = true;
            GameState.HERO_SPEED_Y_BEFORE_BOOST = GameState.HERO_SPEED_Y;
            GameState.BOOST_DEST_DISTANCE = GameState.CURRENT_DISTANCE + GameState.BOOST_POWERUP_DISTANCE;
            GameState.HERO_SPEED_Y += 1000;

            Debug.Log("Distance before boost -> " + GameState.CURRENT_DISTANCE);
        }
    }

    /// <summary>
    /// Out-of-range lanes are clamped to 1..ROAD_LANE_NUM, so 0 becomes lane 1. The car is placed
    /// on that lane's anchor at one third of the screen height; the move queue and _currentLanePos
    /// are left unchanged.
    /// </summary>
    public void SetHeroOnLane(int laneNumber) {

        if (laneNumber < 1) {
            laneNumber = 1;
        }
        if (laneNumber > GameParams.ROAD_LANE_NUM) {
            laneNumber = GameParams.ROAD_LANE_NUM;
        }

        float x = GameParams.LANE_ANCHOR_POINTS[laneNumber - 1];
        float y = GScreen.height / 3f;
        float z = SpawnParams.Z_GAME_ACTION;

        Vector3 newPos = new Vector3(x, y, z);

        transform.position = newPos;
    }

    /// <summary>
    /// Only the first press per touch counts. The lane index changes at once and is clamped, and a
    /// HeroMove is queued only if the index actually changed, so a press at lane 1 queues nothing.
    /// </summary>
    public void TurnLeftStarted() {

        if (touchDown) {
            return;
        }

        touchDown = true;

        int oldLanePos = _currentLanePos;

        _currentLanePos--;
        if (_currentLanePos < 1) {
            _currentLanePos = 1;
        }

        // Idle and already heading left: the settle punch is cancelled and the car snaps to the
        // 5-degree left tilt, so the next slide starts tilted.
        if (moves.Count == 0 && currentSide == 0) {
            if (gameObject != null) {
                iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);
            }

            transform.eulerAngles = new Vector3(0f, 0f, 5f);
        }

        if (oldLanePos != _currentLanePos) {

            HeroMove move = new HeroMove(0, _currentLanePos);
            moves.AddLast(move);
        }

        GameState.HERO_LANE_POS = _currentLanePos;

        // Checked after the enqueue: a count below 2 means this press is the only pending move, or
        // none was added, so rapid presses don't stack sounds.
        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY && GameController.SCREEN == GameController.GameScreen.GAME && moves.Count < 2) {
            MusicManager.GetInstance().PlaySound("lane_change");
        }
    }

    /// <summary>
    /// The same lane step as TurnLeftStarted, without the touch guard or sound. Update calls it to
    /// repeat a held turn.
    /// </summary>
    public void InternalTurnLeft() {

        int oldLanePos = _currentLanePos;

        _currentLanePos--;
        if (_currentLanePos < 1) {
            _currentLanePos = 1;
        }

        if (moves.Count == 0 && currentSide == 0) {
            iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);

            transform.eulerAngles = new Vector3(0f, 0f, 5f);
        }

        if (oldLanePos != _currentLanePos) {

            HeroMove move = new HeroMove(0, _currentLanePos);
            moves.AddLast(move);
        }

        GameState.HERO_LANE_POS = _currentLanePos;
    }

    /// <summary>
    /// Mirror of TurnLeftStarted for the right side. The right tilt is written as 355 degrees
    /// because eulerAngles.z lies in 0 to 360.
    /// </summary>
    public void TurnRightStarted() {

        if (touchDown) {
            return;
        }

        touchDown = true;

        int oldLanePos = _currentLanePos;

        _currentLanePos++;
        if (_currentLanePos > GameParams.ROAD_LANE_NUM) {
            _currentLanePos = GameParams.ROAD_LANE_NUM;
        }

        if (moves.Count == 0 && currentSide == 1) {
            iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);

            transform.eulerAngles = new Vector3(0f, 0f, 360f - 5f);
        }

        if (oldLanePos != _currentLanePos) {

            HeroMove move = new HeroMove(1, _currentLanePos);
            moves.AddLast(move);
        }

        GameState.HERO_LANE_POS = _currentLanePos;

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY && GameController.SCREEN == GameController.GameScreen.GAME && moves.Count < 2) {
            MusicManager.GetInstance().PlaySound("lane_change");
        }
    }

    /// <summary>
    /// Held-input repeat for the right side, mirroring InternalTurnLeft.
    /// </summary>
    public void InternalTurnRight() {

        int oldLanePos = _currentLanePos;

        _currentLanePos++;
        if (_currentLanePos > GameParams.ROAD_LANE_NUM) {
            _currentLanePos = GameParams.ROAD_LANE_NUM;
        }

        if (moves.Count == 0 && currentSide == 1) {
            iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);

            transform.eulerAngles = new Vector3(0f, 0f, 360f - 5f);
        }

        if (oldLanePos != _currentLanePos) {

            HeroMove move = new HeroMove(1, _currentLanePos);
            moves.AddLast(move);
        }

        GameState.HERO_LANE_POS = _currentLanePos;
    }

    public void TouchEnded() {
        touchDown = false;
    }

    private void Update() {

        // Outside these game states the hero ignores input and stays still. Clearing touchDown
        // keeps a stale hold from repeating turns later.
        if (GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_INFO && GameState.CURRENT_STATE != GameState.State.GAME_STATE_PREPARE && GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY && GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_COMPLETE && GameState.CURRENT_STATE != GameState.State.GAME_STATE_BUSTED && GameState.CURRENT_STATE != GameState.State.GAME_STATE_OVER) {
            touchDown = false;
            return;
        }

        if (HERO_STATE == HeroState.HERO_RACING) {

            // Held input with nothing queued repeats the last direction, so a hold keeps stepping
            // lanes one at a time. At the edge lane the clamp stops any new move from being
            // queued.
            if (touchDown && moves.Count == 0) {

                if (GameController.SCREEN == GameController.GameScreen.NON_BACK_MENU) {
                    touchDown = false;
                    return;
                }

                if (currentSide == 0) {
                    InternalTurnLeft();
                }
                else if (currentSide == 1) {
                    InternalTurnRight();
                }
            }

            if (moves.Count > 0) {

                // Starting a new move: if it reverses direction, the running punch is stopped and
                // the tilt flips at once to the new side.
                if (currentMove == null) {

                    currentMove = moves.First.Value;

                    if (currentSide == 1 && currentMove.side == 0) {
                        iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);
                        transform.eulerAngles = new Vector3(0f, 0f, 5f);
                    }

                    if (currentSide == 0 && currentMove.side == 1) {
                        iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);
                        transform.eulerAngles = new Vector3(0f, 0f, 360f - 5f);
                    }

                    currentSide = currentMove.side;
                }

                if (currentMove != null) {

                    if (currentMove.side == 0) {

                        transform.Translate(Vector3.left * _speedX * Time.deltaTime, Space.World);

                        RotateCar(currentMove.side);

                        // The car usually passes destX mid-frame, since it moves _speedX*deltaTime
                        // per frame (about 2.3 units at 140 units/s and 60 fps). Snapping x to
                        // destX keeps lanes exact.
                        if (transform.position.x <= currentMove.destX) {

                            transform.position = new Vector3(currentMove.destX, transform.position.y, transform.position.z);

                            moves.RemoveFirst();
                            currentMove = null;
                        }
                    }
                    else if (currentMove.side == 1) {

                        transform.Translate(Vector3.right * _speedX * Time.deltaTime, Space.World);

                        RotateCar(currentMove.side);

                        if (transform.position.x >= currentMove.destX) {

                            transform.position = new Vector3(currentMove.destX, transform.position.y, transform.position.z);

                            moves.RemoveFirst();
                            currentMove = null;
                        }
                    }
                }

                // The queue just emptied, so ResetAngleAndPunch will straighten the car after a
                // short wait and play the settle punch.
                if (moves.Count == 0) {

                    StartCoroutine(ResetAngleAndPunch(currentSide));
                }
            }

            // Small upward drift of 0.05 units per second. The resulting position is published to
            // GameState every racing frame.
            transform.Translate(Vector3.up * Time.deltaTime * 0.05f, Space.World);

            GameState.HERO_X_POS = transform.position.x;
            GameState.HERO_Y_POS = transform.position.y;
        }
        else if (HERO_STATE == HeroState.HERO_DESTROING) {

            // The spin starts at plus or minus 1 degree per frame and steps 0.1 toward zero each
            // frame, so it fades out after about ten frames.
            transform.Rotate(new Vector3(0f, 0f, destroyRotateAngle), Space.World);

            if (destroyRotateAngle > 0f) {
                destroyRotateAngle -= 0.1f;
            }
            else {
                destroyRotateAngle += 0.1f;
            }
        }
    }

    /// <summary>
    /// Waits 0.04 s and does nothing if a new move was queued meanwhile. Otherwise it straightens
    /// the car and starts both punches. Side 0 uses the negative base angle, so car 0 punches by
    /// -10 after a left move and +10 after a right one.
    /// </summary>
    private IEnumerator ResetAngleAndPunch(int side) {

        yield return new WaitForSeconds(0.04f);

        if (moves.Count == 0) {

            if (side == 0) {
                transform.eulerAngles = Vector3.zero;
            }
            else {
                // 359.9 rather than 0 keeps eulerAngles.z above 355, the range in which
                // RotateCar's right-tilt test works.
                transform.eulerAngles =new Vector3(0f, 0f, 360f - 0.1f);
            }

            float angle = (side == 0) ? (-_punchBaseAngleX) : (_punchBaseAngleX);

            iTween.PunchRotation(
                gameObject,
                iTween.Hash(
                    "x", 0.0f,
                    "y", 0.0f,
                    "z", angle,
                    "time", 2.0f,
                    "name", PUNCH_TWEEN_NAME,
                    "space", Space.Self
                )
            );

            // The same angle value is reused as the local x offset of the position punch.
            iTween.PunchPosition(
                gameObject,
                iTween.Hash(
                    "x", angle,
                    "y", 0.0f,
                    "z", 0.0f,
                    "time", 1.5f,
                    "name", PUNCH_TWEEN_NAME,
                    "space", Space.Self
                )
            );
        }
    }

    /// <summary>
    /// Speed logic at the physics rate, active only while racing. In PREPARE the speed rises by the
    /// starting increment each fixed step; reaching the starting speed switches the game to PLAY.
    /// </summary>
    private void FixedUpdate() {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PREPARE) {

            GameState.HERO_SPEED_Y += GameState.HERO_SPEED_Y_STARTING_INCREMENT;

            if (GameState.HERO_SPEED_Y >= GameState.STARTING_HERO_SPEED_Y) {
                gameController.SetState(GameState.State.GAME_STATE_PLAY);
            }
        }

        // Once per accumulated second of play, speed grows by three increments before
        // FASTER_DISTANCE and by one after it. For example, an increment of 2 adds 6 per second,
        // then 2 per second. The result is then capped and the peak recorded.
        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY && GameState.INCREMENT_SPEED) {
            incSpeedDelta += Time.deltaTime;
            if (incSpeedDelta >= 1.0f) {
                incSpeedDelta = 0f;

                if (GameState.CURRENT_DISTANCE < GameState.FASTER_DISTANCE) {
                    GameState.HERO_SPEED_Y += GameState.HERO_SPEED_Y_INCREMENT * 3f;
                }
                else {
                    GameState.HERO_SPEED_Y += GameState.HERO_SPEED_Y_INCREMENT;
                }

                // ENDLESS caps speed at the car's MaxSpeed; other modes cap it at twice that.
                if (GameState.GAMEPLAY == GameState.Gameplay.ENDLESS) {
                    if (GameState.HERO_SPEED_Y > _maxSpeedTreshold) {
                        GameState.HERO_SPEED_Y = _maxSpeedTreshold;
                    }
                }
                else {
                    if (GameState.HERO_SPEED_Y > _maxSpeedTreshold * 2f) {
                        GameState.HERO_SPEED_Y = _maxSpeedTreshold * 2f;
                    }
                }

                GameState.CURRENT_HERO_MAX_SPEED = Mathf.Max(GameState.CURRENT_HERO_MAX_SPEED, GameState.HERO_SPEED_Y);
            }
        }

        // A hero wave is requested each time more than 0.1 s has accumulated, in every racing game
        // state.
        waveDelta += Time.deltaTime;
        if (waveDelta > 0.1f) {
            waveDelta = 0f;
            spawnController.SpawnHeroWave();
        }
    }

    /// <summary>
    /// Tilts toward the move's side at _rotateSpeedZ degrees per second while within 5 degrees of
    /// straight. The check runs before the rotate, so one frame can overshoot slightly: 100
    /// degrees/s at 60 fps is about 1.7 degrees.
    /// </summary>
    private void RotateCar(int side) {

        if (side == 0) {
            if (transform.eulerAngles.z < 5.0f) {
                transform.Rotate(Vector3.forward * Time.deltaTime * _rotateSpeedZ);
            }
        }
        else {
            if (transform.eulerAngles.z > 360f - 5.0f) {
                transform.Rotate(Vector3.back * Time.deltaTime * _rotateSpeedZ);
            }
        }
    }

    /// <summary>
    /// Stops both punch tweens and sets a straight angle, 0 or 360 depending on the side.
    /// </summary>
    private void StopPunchTween(bool left) {

        iTween.StopByName(gameObject, PUNCH_TWEEN_NAME);

        if (left) {
            transform.eulerAngles = Vector3.zero;
        }
        else {
            transform.eulerAngles = new Vector3(0f, 0f, 360f);
        }
    }

    /// <summary>
    /// Zeroing armor before HeroDestroyed means any remaining armor does not save the car. Calls
    /// made while already crashing are ignored.
    /// </summary>
    public void CrashOccured() {

        if (HERO_STATE == HeroState.HERO_DESTROYED || HERO_STATE == HeroState.HERO_DESTROING) {
            return;
        }

        GameState.CURRENT_ARMOR = 0;

        HeroDestroyed();
    }

    private void HeroDestroyed() {

        if (HERO_STATE == HeroState.HERO_DESTROYED || HERO_STATE == HeroState.HERO_DESTROING) {
            return;
        }

        // Random spin direction for the HERO_DESTROING branch of Update.
        destroyRotateAngle = GameUtils.RandBool() ? 1f : -1f;

        // Leaving HERO_RACING first makes the collision handlers and Update's lane movement ignore
        // the hero while it explodes.
        HERO_STATE = HeroState.HERO_DESTROING;

        gameController.SetState(GameState.State.GAME_STATE_OVER);

        // StartMagnetTimer is started by name, so StopCoroutine with that name stops it here.
        StopCoroutine("StartMagnetTimer");
        GameState.MAGNET_ACTIVE = false;

        MusicManager.GetInstance().PlaySound("car_crash");

        // explosion

        spawnController.SpawnExplosionSmokes(transform, spriteWidth, spriteHeight, 2);
        // First explosion stage; the second stage runs in ComplexExplosionComplete.
        exploderController.Explode(transform, GameState.HERO_SPRITE_WIDTH, GameState.HERO_SPRITE_HEIGHT, 2, 0.1f, true);

        gameController.ShakeRouteCamera();

        Debug.Log("HeroDestroyed -> After explosion request");
    }

    /// <summary>
    /// Two-stage finish. The first call hides the car and spawns its parts, a smaller second
    /// explosion and more smoke. Any later call marks the hero DESTROYED and reports FAIL_DESTROY
    /// to gameController.
    /// </summary>
    public void ComplexExplosionComplete() {
        if (finalExplosionFlag == 0) {
            sprite.renderer.enabled = false;

            finalExplosionFlag++;

            // second stage explosion

            spawnController.SpawnDestroyParts(transform, spriteWidth, spriteHeight);
            exploderController.Explode(transform, GameState.HERO_SPRITE_WIDTH, GameState.HERO_SPRITE_HEIGHT, 1, 0.05f);
            spawnController.SpawnExplosionSmokes(transform, spriteWidth, spriteHeight, 2);

            gameController.ShakeRouteCamera();

            MusicManager.GetInstance().PlaySound("car_crash");
        }
        else {
            HERO_STATE = HeroState.HERO_DESTROYED;
            gameController.HeroFailed(GameState.GameResult.FAIL_DESTROY);
        }
    }

    /// <summary>
    /// The siren plays even when already busted. The rest runs once per bust: colliders are removed
    /// and the magnet stopped, then after 1.5 s the car is hidden and FAIL_BUSTED reported.
    /// </summary>
    private void HeroBusted() {

        MusicManager.GetInstance().PlaySound("police_sirene");

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_BUSTED) {
            return;
        }

        RemoveColliders();

        StopCoroutine("StartMagnetTimer");
        GameState.MAGNET_ACTIVE = false;

        gameController.SetState(GameState.State.GAME_STATE_BUSTED);

        StartCoroutine(HeroBustedTimer());
    }

    private IEnumerator HeroBustedTimer() {

        yield return new WaitForSeconds(1.5f);

        sprite.renderer.enabled = false;
        gameController.HeroFailed(GameState.GameResult.FAIL_BUSTED);
    }

    /// <summary>
    /// Destroying both colliders stops further trigger contacts; nothing in this class adds them
    /// back.
    /// </summary>
    public void RemoveColliders() {

        Destroy(innerCollider);
        Destroy(gameObject.GetComponent<BoxCollider2D>());
    }

    /// <summary>
    /// Dispatches by tag, only while racing. A car already marked Destroying is skipped, so a wreck
    /// cannot cost armor.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {

        if (HERO_STATE == HeroState.HERO_RACING) {

            string tag = other.gameObject.tag;

            if (tag == "car") {

                CarController carController = other.gameObject.GetComponent<CarController>();
                if (carController.Destroying == false) {
                    CarType carType = carController.CarTypeValue;
                    CollisionWithCar(carType);
                }
            }
            else if (tag == "coin") {
                CollisionWithCoin(other.transform);
            }
            else if (tag == "magnet") {
                CollisionWithMagnet(other.transform);
            }
            else if (tag == "diamond") {
                CollisionWithDiamond(other.transform);
            }
            else if (tag == "radar_field") {
                CollisionWithRadarField();
            }
        }
    }

    /// <summary>
    /// Bank cars never cost armor. In tutorial 2 the first contact ends that tutorial step once;
    /// otherwise the robbery is reported. Other cars cost one armor unless the hero is immortal:
    /// with 3 armor, the first two hits leave 2 and 1 with a bump, and the third destroys the car.
    /// </summary>
    private void CollisionWithCar(CarType carType) {

        Debug.Log("[HERO] COLLISION CAR -> " + carType);

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        if (carType == CarType.BANK_CAR) {

            if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 2) {
                if (!tutorialBankCarDone) {
                    tutorialBankCarDone = true;
                    gameController.ShowStartLevelMenuAfterTutorial(GameState.TUTORIAL_NUM);
                }
            }
            else {
                gameController.BankCarRobbed();
            }
        }
        else {
            if (GameState.HERO_IMMORTAL) {
                return;
            }

            GameState.CURRENT_ARMOR--;

            armorController.UpdateArmor();

            if (GameState.CURRENT_ARMOR > 0) {

                bumpAnimController.Play();

                MusicManager.GetInstance().PlaySound("car_side_collision");
            }
            else {
                HeroDestroyed();
            }
        }
    }

    private void CollisionWithCoin(Transform t) {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        // Particles are spawned at the coin's position before Despawn returns it to the
        // collectibles pool.
        spawnController.SpawnCollectParticles(t.position, 3, 0f);

        PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Despawn(t);

        gameController.CoinCollected(1);
    }

    private void CollisionWithMagnet(Transform t) {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        spawnController.SpawnCollectParticles(t.position, 3, 0f);

        PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Despawn(t);

        // StartMagnetTimer is started by name so HeroDestroyed and HeroBusted can stop it by name.
        // A magnet picked up while one runs refills the timer to the base time, without the
        // powerup bonus, and only while time remains.
        if (!GameState.MAGNET_ACTIVE) {
            StartCoroutine("StartMagnetTimer");
            StartCoroutine(StartMagnetSoundTimer());

            gameController.ShowMagnetIconAndBlink();
        }
        else {
            if (MagnetController.MAGNET_TIME > 0f) {
                MagnetController.MAGNET_TIME = MagnetController.MAGNET_ACTIVE_TIME;
            }
        }
    }

    /// <summary>
    /// Counts MAGNET_TIME down by one per second and skips the wait once it reaches 0, so a time of
    /// 5 keeps the magnet active about 4 s. A refill during the loop extends it.
    /// </summary>
    private IEnumerator StartMagnetTimer() {

        GameState.MAGNET_ACTIVE = true;
        MagnetController.MAGNET_TIME = MagnetController.MAGNET_ACTIVE_TIME;
        if (GameState.MAGNET_POWERUP_ACTIVE) {
            MagnetController.MAGNET_TIME += MagnetController.MAGNET_POWERUP_ACTIVE_TIME;
        }
        while (MagnetController.MAGNET_TIME > 0f) {
            MagnetController.MAGNET_TIME--;
            if (MagnetController.MAGNET_TIME > 0f) {
                yield return new WaitForSeconds(1f);
            }
        }
        GameState.MAGNET_ACTIVE = false;
    }

    /// <summary>
    /// StartCoroutine runs StartMagnetTimer up to its first yield before this coroutine starts.
    /// MAGNET_ACTIVE is therefore already true, so the sound plays at once and then every second
    /// until the magnet ends.
    /// </summary>
    private IEnumerator StartMagnetSoundTimer() {
        while (GameState.MAGNET_ACTIVE) {
            MusicManager.GetInstance().PlaySound("magnet");
            yield return new WaitForSeconds(1f);
        }
    }

    private void CollisionWithDiamond(Transform t) {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        // Diamonds spawn six particles, where a coin spawns three.
        spawnController.SpawnCollectParticles(t.position, 6, 0f);

        PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Despawn(t);

        gameController.DiamondCollected(1);
    }

    /// <summary>
    /// Ignored while a boost or any immortality is running, so boosts don't stack. It saves the
    /// current speed, adds 1000 and marks the boost to end after another 1000 distance units.
    /// </summary>
    private void CollisionWithBoost() {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        if (GameState.BOOST_ACTIVE || GameState.HERO_IMMORTAL) {
            return;
        }

        Debug.Log("Boost collected.");

        sprite.color = transparentColor;
        GameState.HERO_IMMORTAL = true;
        GameState.HERO_SPEED_Y_BEFORE_BOOST = GameState.HERO_SPEED_Y;
        GameState.BOOST_DEST_DISTANCE = GameState.CURRENT_DISTANCE + 1000;
        GameState.HERO_SPEED_Y += 1000;
        GameState.BOOST_ACTIVE = true;

        Debug.Log("Distance before boost -> " + GameState.CURRENT_DISTANCE);
    }

    /// <summary>
    /// Puts the hero back to racing, immortal and with full armor. Resetting finalExplosionFlag
    /// lets a later crash run both explosion stages again.
    /// </summary>
    public void HeroRevived() {
        GameState.HERO_IMMORTAL = true;

        armorController.FillupArmor();

        finalExplosionFlag = 0;

        transform.eulerAngles = new Vector3(0f, 0f, 0f);
        HERO_STATE = HeroState.HERO_RACING;

        StartCoroutine(StartPostReviveTimer());
    }

    /// <summary>
    /// After 0.5 s the renderer toggles ten times at 0.3 s intervals, a 3 s blink. It is then
    /// forced visible with normal colour before immortality ends; the crash hid the renderer, so
    /// the final assignment is what shows it.
    /// </summary>
    private IEnumerator StartPostReviveTimer() {

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 10; i++) {
            renderer.enabled = !renderer.enabled;
            yield return new WaitForSeconds(0.3f);
        }

        renderer.enabled = true;
        sprite.color = normalColor;
        GameState.HERO_IMMORTAL = false;
    }

    private void CollisionWithRadarField() {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        // Radar busts only a mortal hero; boost and revive immortality pass through it.
        if (!GameState.HERO_IMMORTAL) {
            HeroBusted();
        }
    }

    /// <summary>
    /// A rocket is spawned even when no target is found. A visible enemy car has its aim activated;
    /// otherwise a miss is shown, and in tutorial 1 every third miss resets the count and shows the
    /// second rocket hint.
    /// </summary>
    public void LaunchRocket() {

        if (HERO_STATE != HeroState.HERO_RACING) {
            return;
        }

        spawnController.SpawnRocketUp();

        GameObject carGO = FindNearestMafiaCar();

        if (carGO != null) {

            CarController carController = carGO.GetComponent<CarController>();
            carController.ActivateTargetAim();
        }
        else {

            if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 1) {
                numOfMissedRockets++;
                if (numOfMissedRockets > 2) {
                    numOfMissedRockets = 0;
                    gameController.ShowRocketTutorial2();
                }
            }

            // Logged as a zero-based index, one less than the lane number.
            Debug.Log("ENEMY CAR IS NULL ON LANE -> " + (_currentLanePos - 1));

            spawnController.SpawnMissed(1f);
        }
    }

    /// <summary>
    /// Picks a random first direction and falls back to the other. Each search starts at the hero's
    /// own lane and returns the first visible enemy car moving outward, or null.
    /// </summary>
    private GameObject FindNearestMafiaCar() {

        int heroLanePos = GameState.HERO_LANE_POS;
        bool left = GameUtils.RandBool();
        GameObject carGO = null;

        if (left) {
            carGO = SearchLeft(heroLanePos);
            if (carGO == null) {
                carGO = SearchRight(heroLanePos);
            }
        }
        else {
            carGO = SearchRight(heroLanePos);
            if (carGO == null) {
                carGO = SearchLeft(heroLanePos);
            }
        }

        return carGO;
    }

    private GameObject SearchLeft(int heroLanePos) {

        GameObject carGO = null;

        // Walks from the hero lane down to lane 1. An invisible car is discarded so the loop keeps
        // looking, and null is returned if no visible car is found.
        for (int i = heroLanePos; i > 0; i--) {

            carGO = spawnController.GetEnemyCarOnLane(i);
            if (carGO != null) {
                CarController carController = carGO.GetComponent<CarController>();
                if (carController.visible) {
                    break;
                }
                else {
                    carGO = null;
                }
            }
        }

        return carGO;
    }

    private GameObject SearchRight(int heroLanePos) {

        GameObject carGO = null;

        // Walks from the hero lane up to ROAD_LANE_NUM, using the same visibility rule as
        // SearchLeft.
        for (int i = heroLanePos; i <= GameParams.ROAD_LANE_NUM; i++) {

            carGO = spawnController.GetEnemyCarOnLane(i);
            if (carGO != null) {
                CarController carController = carGO.GetComponent<CarController>();
                if (carController.visible) {
                    break;
                }
                else {
                    carGO = null;
                }
            }
        }

        return carGO;
    }
}
