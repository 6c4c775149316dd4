/*
 * Places coins and power-ups along a track segment's spline, and draws them as editor gizmos for
 * preview. SpawnCoinsAndBonuses asks the CoinManager whether to spawn anything. It then picks a
 * random coin pattern, whose lines become straight rows or jump arcs, and a random power-up
 * placer. Each position comes from moving the CoinManager's shared shape follower to a spline, a
 * lane offset and a distance, then reading its transform, so calls must run one at a time. Spawned
 * objects are registered with the segment for despawning, and Awake must run first to cache the
 * managers and the segment.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin Spawner")]
[ExecuteInEditMode]
public class CoinSpawner : MonoBehaviour
{
    private WorldDirector _worldDirector = null;
    private CoinManager _coinManager = null;
    private Segment _segment = null;

    public CoinPattern[] coinPatterns = null;
    public PowerUpPlacer[] powerUpPlacers = null;

    /// <summary>
    /// Index of the coin pattern previewed by the gizmos; OnDrawGizmosSelected clamps it into range
    /// and writes the clamped value back.
    /// </summary>
    public int patternDrawInEditor = 0;

    void Awake()
    {
        _worldDirector = WorldDirector.instance;
        _coinManager = CoinManager.instance;
        _segment = GetComponent<Segment>();
    }

    /// <summary>
    /// On a Fork, uses the requested lane's spline when one is set and otherwise the segment's own
    /// spline, so laneToFollow must index the fork's splines array. Every other segment uses its
    /// single spline.
    /// </summary>
    private MegaShape GetCorrectSpline(int laneToFollow = 0)
    {
        if (_segment is Fork) {
            Fork fSegment = _segment as Fork;
            if (fSegment.splines[laneToFollow] != null) {
                return fSegment.splines[laneToFollow];
            } else {
                return _segment.spline;
            }
        }
        return _segment.spline;
    }
    
    public void SpawnCoinsAndBonuses()
    {
        // The integer Random.Range excludes its max, so each pattern from index 0 to Length - 1 is
        // equally likely.
        if (_coinManager.ShouldSpawnCoin() && coinPatterns.Length > 0) {
            SpawnPattern(coinPatterns[Random.Range(0, coinPatterns.Length)]);
        }
        if (_coinManager.ShouldSpawnBonus() && powerUpPlacers.Length > 0) {
            int posIndex = Random.Range(0, powerUpPlacers.Length);
            float height = powerUpPlacers[posIndex].height;
            // Only caps the height from above at maxBonusHeight; for example, height 6 with a max
            // of 4 becomes 4.
            if (_coinManager.forceMaxBonusHeight) {
                height = Mathf.Clamp(height, -100f, _coinManager.maxBonusHeight);
            }
            SpawnSingleBonus(powerUpPlacers[posIndex].dist, height, powerUpPlacers[posIndex].lane);
        }
    }
    
    /// <summary>
    /// Spawns the pattern's coin lines in order, each as a jump arc or a straight row according to
    /// its jumpLine flag.
    /// </summary>
    void SpawnPattern(CoinPattern pattern)
    {
        for (int i = 0; i < pattern.coinLines.Length; ++i) {
            if (pattern.coinLines[i].jumpLine) {
                SpawnJump(pattern.coinLines[i]);
            } else {
                SpawnLine(pattern.coinLines[i]);
            }
        }
    }
    
    void SpawnJump(CoinLine coinLine)
    {
        GameDirector gameDir = GameDirector.instance;
        // Without a main character controller there are no speeds to shape the arc from, so no
        // coins are spawned.
        if (gameDir.mainCharacterController == null) {
            return;
        }
        float gravity = gameDir.megaMovePlayer.gravity;
        float jumpspeed = gameDir.mainCharacterController.jumpSpeed;
        float speed = gameDir.mainCharacterController.speed;
        // The launch angle comes from forward speed and jump speed: rateY is its tangent and V0
        // the total launch speed.
        float V0 = Mathf.Sqrt(speed * speed + jumpspeed * jumpspeed);
        float rateY = jumpspeed / speed;
        float jumpAngle = Mathf.Atan(rateY);
        float distanceY = 0f;
        float start, end;
        // Start and end may come in either order; the smaller one becomes start, so the loop
        // always walks forward.
        if (coinLine.start <= coinLine.end) { 
            start = coinLine.start; 
            end = coinLine.end; 
        } else {
            start = coinLine.end; 
            end = coinLine.start;
        }
        
        float currentPos = start;
        float _cos = Mathf.Cos(jumpAngle);
        // Coins go every coinDistance from start while below end, so end itself gets no coin, and
        // coinDistance must be positive for the loop to stop. For example, start 0, end 10 and
        // spacing 3 give coins at 0, 3, 6 and 9.
        while (currentPos < end)
        {
            float _dist = currentPos - start;
            // Projectile height y = x·tanθ − g·x²/(2·V0²·cos²θ), with x measured from start. For
            // example, speed 10, jumpSpeed 10 and gravity 20 give tanθ 1, V0² 200 and cos²θ 0.5,
            // so x = 5 gives 2.5 and x = 10 gives 0.
            distanceY = ((_dist * rateY) - ((_dist*_dist) * (gravity / (2 * V0* V0 * _cos * _cos))));
            // Past the landing point the parabola goes below zero; clamping keeps those coins at
            // the base coin height.
            if (distanceY < 0) {
                distanceY = 0;
            }
            SpawnSingleCoin(currentPos, _coinManager.coinHeight + distanceY, coinLine.lane, false); 
            currentPos += _coinManager.coinDistance;
        }
    }
    
    void SpawnLine(CoinLine coinLine)
    {
        float start, end;
        if (coinLine.start <= coinLine.end) { 
            start = coinLine.start; 
            end = coinLine.end; 
        } else {
            start = coinLine.end; 
            end = coinLine.start;
        }
        float currentPos = start;
        bool forceDoubleUpdate = true;
        while (currentPos < end)
        {
            SpawnSingleCoin(currentPos, _coinManager.coinHeight, coinLine.lane, forceDoubleUpdate); 
            currentPos += _coinManager.coinDistance;
            forceDoubleUpdate = false;
        }
    }
    
    Vector3 GetShapeFollowPosition(float dist, float height, int lane)
    {
       return GetShapeFollowPosition( dist, height, lane, false);
    }
    
    /// <summary>
    /// Moves the shared follower to the lane's spline, offset and distance, updates it, and returns
    /// its position raised by height. When the spline has to be swapped, DoUpdate runs twice,
    /// because one update after the change does not settle the position. The follower is left in
    /// this state for the next call.
    /// </summary>
    Vector3 GetShapeFollowPosition(float dist, float height, int lane, bool forceDoubleUpdate)
    {
        bool needDoubleUpdate = false;
        // first check if new fork path (check and change the spline if needed)
        if (_coinManager.shapeFollow.Targets[0].shape != GetCorrectSpline(lane)) {
            _coinManager.shapeFollow.Targets[0].shape = GetCorrectSpline(lane);
            needDoubleUpdate = true;
        }
        // The lane's offset becomes the follower's localOffset along -X, so lane must be a valid
        // index into lanesOffsets.
        _coinManager.shapeFollow.localOffset = Vector3.left * _worldDirector.lanesOffsets[lane];
        _coinManager.shapeFollow.distance = dist;
        _coinManager.shapeFollow.DoUpdate();
        if (needDoubleUpdate) {
            _coinManager.shapeFollow.DoUpdate(); // sembla que si que era necesari, al canviar de spline, és com si no s'actualitzes bé ...
        }
        // now calc a good position
        Vector3 pos = _coinManager.shapeFollow.transform.position;
        pos += Vector3.up * height;
        return pos;
    }
    
    void SpawnSingleCoin(float dist, float height, int lane, bool forceDoubleUpdate)
    {
        // Coins are created unrotated at the computed spline position and handed to the segment's
        // despawn list.
        GameObject obj = _coinManager.InstantiateCoin( GetShapeFollowPosition(dist, height, lane, forceDoubleUpdate), Quaternion.identity);
        _segment.AddObjectToDespawnObjectList(obj);
    }
    
    void SpawnSingleBonus(float dist, float height, int lane)
    {
        GameObject obj = _coinManager.InstantiateBonus( GetShapeFollowPosition(dist, height, lane), Quaternion.identity);
        // When InstantiateBonus returns null, nothing is oriented or registered.
        if (obj != null) {
            // The bonus faces back along the segment, opposite to the segment's forward direction.
            obj.transform.forward = -_segment.transform.forward;
            _segment.AddObjectToDespawnObjectList(obj);
        }
    }

    void OnDrawGizmosSelected()
    {
        // Draws only when patterns exist; the power-up placers are drawn in red, and only inside
        // this same check.
        if (coinPatterns != null && coinPatterns.Length > 0) {
            patternDrawInEditor = Mathf.Clamp(patternDrawInEditor, 0, coinPatterns.Length - 1);
            DrawGizmoCoins();
            for (int i = 0; i < powerUpPlacers.Length; ++i) {
                DrawGizmoSingle(powerUpPlacers[i].dist, powerUpPlacers[i].height, powerUpPlacers[i].lane, Color.red);
            }
        }
    }
    
    /// <summary>
    /// Draws the pattern chosen by patternDrawInEditor and skips any index outside the array.
    /// </summary>
    public void DrawGizmoCoins()
    {
        if (patternDrawInEditor >= 0 && patternDrawInEditor < coinPatterns.Length) {
            DrawGizmoPattern(coinPatterns[patternDrawInEditor]);
        }
    }
    
    void DrawGizmoPattern(CoinPattern pattern)
    {
        for (int i = 0; i < pattern.coinLines.Length; ++i) {
            if (pattern.coinLines[i].jumpLine) {
                DrawGizmoJump(pattern.coinLines[i]);
            } else {
                DrawGizmoLine(pattern.coinLines[i]);
            }
        }
    }
    
    /// <summary>
    /// Computes the same arc as SpawnJump, but reads the player's components from mainCharacter and
    /// uses startSpeed instead of the current speed, so the preview shows the arc at starting
    /// speed.
    /// </summary>
    void DrawGizmoJump(CoinLine coinLine)
    {
        GameDirector gameDir = GameDirector.instance;
        MainCharacterController player = gameDir.mainCharacter.GetComponent<MainCharacterController>();
        MegaMovePlayer megaPlayer = gameDir.mainCharacter.GetComponent<MegaMovePlayer>();
        float gravity = megaPlayer.gravity;
        float jumpspeed = player.jumpSpeed;
        float speed = player.startSpeed;
        float V0 = Mathf.Sqrt(speed * speed + jumpspeed * jumpspeed);
        float rateY = jumpspeed / speed;
        float jumpAngle = Mathf.Atan(rateY);
        float distanceY = 0f;
        float start, end;
        if (coinLine.start <= coinLine.end) { 
            start = coinLine.start; 
            end = coinLine.end; 
        } else {
            start = coinLine.end; 
            end = coinLine.start;
        }
        
        float currentPos = start;
        float _cos = Mathf.Cos(jumpAngle);
        while (currentPos < end)
        {
            float _dist = currentPos - start;
            distanceY = ((_dist * rateY) - ((_dist*_dist) * (gravity / (2 * V0* V0 * _cos * _cos))));
            if (distanceY < 0) {
                distanceY = 0;
            }
            DrawGizmoSingle(currentPos, _coinManager.coinHeight + distanceY, coinLine.lane, Color.yellow); 
            currentPos += _coinManager.coinDistance;
        }
    }
    
    void DrawGizmoLine(CoinLine coinLine)
    {
        float start, end;
        if (coinLine.start <= coinLine.end) { 
            start = coinLine.start; 
            end = coinLine.end; 
        } else {
            start = coinLine.end; 
            end = coinLine.start;
        }
        float currentPos = start;
        bool forceDoubleUpdate = true;

        while (currentPos < end)
        {
            DrawGizmoSingle(currentPos, _coinManager.coinHeight, coinLine.lane, Color.yellow, forceDoubleUpdate); 
            currentPos += _coinManager.coinDistance;
            forceDoubleUpdate = false;
        }
    }
    
    void DrawGizmoSingle(float dist, float height, int lane, Color color) 
    {
        DrawGizmoSingle(dist, height, lane, color, false); 
    }
    
    /// <summary>
    /// Mirrors GetShapeFollowPosition using the CoinManager's MegaShapeFollow component, but with
    /// three differences. It ignores lanes outside lanesOffsets, and it falls back to a child named
    /// spline when no spline is found. It also updates twice when forceDoubleUpdate is set. It then
    /// draws a sphere at the resulting point.
    /// </summary>
    void DrawGizmoSingle(float dist, float height, int lane, Color color, bool forceDoubleUpdate) 
    {
        if (lane >= 0 && lane < _worldDirector.lanesOffsets.Length) {
            MegaShape spline = GetCorrectSpline(lane);
            if (spline == null) {
                spline = transform.FindChild("spline").GetComponent<MegaShape>();
            }

            MegaShapeFollow shapeFolInUse = _coinManager.gameObject.GetComponent<MegaShapeFollow>();
            bool forceDoubleUpdateInside = false;
            if (shapeFolInUse.Targets[0].shape != spline) {
                shapeFolInUse.Targets[0].shape = spline;
                forceDoubleUpdateInside = true;
            }
            shapeFolInUse.localOffset = Vector3.left * _worldDirector.lanesOffsets[lane];
            shapeFolInUse.distance = dist;
            shapeFolInUse.DoUpdate();
            if (forceDoubleUpdateInside || forceDoubleUpdate) {
                shapeFolInUse.DoUpdate(); // sembla que si que era necesari, al canviar de spline, és com si no s'actualitzes bé ...
            }
            
            Vector3 pos = shapeFolInUse.transform.position;
            pos += Vector3.up * height;
            
            Gizmos.color = color;
            Gizmos.DrawSphere(pos, 0.5f);
        }
    }
}

/// <summary>
/// One candidate bonus spot: a lane index, a distance along the spline and a height above it.
/// </summary>
[System.Serializable]
public class PowerUpPlacer
{
    public int lane;
    public float dist;
    public float height;
}
