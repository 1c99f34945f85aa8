/*
 * Generates an endless track of pieces ahead of the hamster and keeps the run's distance, coin,
 * kill and difficulty counts. Awake turns inspector flags into lists of which shapes may follow
 * each shape and which prefabs serve each shape. It also pre-instantiates a pool of obstacles that
 * EPPieceLayout draws from through SetTopObstacle. Each Path steps through shapes chosen by
 * ChangePathShape, and each shape has a goal that the goal values of its spawned pieces add up
 * toward. Every frame between StartRun and GameOver, UpdatePaths spawns pieces when the hamster
 * nears an open end, changes shape once a goal is reached, and removes pieces the hamster has
 * left.
 */
using UnityEngine;
using System.Collections.Generic;

public class EPManager : MonoBehaviour {
	/// <summary>
	/// Stages a path moves through. Hills always run in a fixed chain (Start, then the middle, then
	/// End), while Straight, Split and the turns are drawn at random from the lists built in Awake.
	/// </summary>
	public enum PathShape
	{
	  Straight,
	  Split,
	  TurnLeft,
	  TurnRight,
      HillUpStart,
      HillDownStart,
	  HillUp,
      HillUpEnd,
      HillDown,
      HillDownEnd
	}
    [System.Serializable]
    public class ValidConnections {
        public bool m_straight;
        public bool m_split;
        public bool m_turn;
        public bool m_hill;
    }
    public Camera m_followCameraPrefab;
    /// <summary>
    /// Scale from raw movement to counted distance: with 0.1, moving 50 units adds 5.
    /// </summary>
    public float m_distFactor = 0.1f;
    /// <summary>
    /// Counted distance at which difficulty reaches its cap of 100.
    /// </summary>
    public float m_distToMaxDifficulty = 1000.0f;
    /// <summary>
    /// Distance from the hamster to an open end connection at which the next piece is spawned.
    /// </summary>
    public float m_spawnPieceDist = 200.0f;
    /// <summary>
    /// Min/max pairs from which ChangePathShape draws the goal that a path's summed piece goal
    /// values must reach for each shape.
    /// </summary>
    public float m_straightMin = 200.0f;
    public float m_straightMax = 500.0f;
    public float m_turnMin = 45.0f;
    public float m_turnMax = 90.0f;
    public float m_hillAngMin = 11.25f;
    public float m_hillAngMax = 45;
    public float m_hillMin = 200;
    public float m_hillMax = 300;
    public EPPathPiece m_startPiece;
    /// <summary>
    /// Every prefab that can be spawned. Awake sorts each one into the per-shape lists by its
    /// EPPathPiece flags, so one prefab may serve several shapes.
    /// </summary>
    public GameObject[] m_pathPieces;
    /// <summary>
    /// Path 0 holds the start piece; every other path is created by GenerateNext. Pieces store
    /// their index in this list in m_pathIdx.
    /// </summary>
    public List<Path> m_paths = new List<Path>();
    public ValidConnections m_straightConnections;
    public ValidConnections m_splitConnections;
    public ValidConnections m_turnConnections;
    public ValidConnections m_hillConnections;
    /// <summary>
    /// Pooled obstacle prefabs; an obstacle whose prefab is not listed here is instantiated
    /// directly by EPPieceLayout.
    /// </summary>
    public GameObject[] m_topObstacles;
    /// <summary>
    /// Pooled instances per obstacle prefab; the ring index in SetTopObstacle wraps after this
    /// many.
    /// </summary>
    public int m_obstacleReserve = 16;
    /// <summary>
    /// Shapes that may follow each shape, filled once in Awake and sampled by ChangePathShape. Each
    /// list must be non-empty for any shape that can occur.
    /// </summary>
    List<PathShape> m_straightValidShapes = new List<PathShape>();
    List<PathShape> m_splitValidShapes = new List<PathShape>();
    List<PathShape> m_turnLeftValidShapes = new List<PathShape>();
    List<PathShape> m_turnRightValidShapes = new List<PathShape>();
    List<PathShape> m_hillValidShapes = new List<PathShape>();

    /// <summary>
    /// Prefabs per shape. Hill bottoms serve both climb starts and descent ends, and hill tops
    /// serve both descent starts and climb ends.
    /// </summary>
    List<GameObject> m_straightPrefabs = new List<GameObject>();
    List<GameObject> m_splitPrefabs = new List<GameObject>();
    List<GameObject> m_turnLeftPrefabs = new List<GameObject>();
    List<GameObject> m_turnRightPrefabs = new List<GameObject>();
    List<GameObject> m_hillBottomPrefabs = new List<GameObject>();
    List<GameObject> m_hillTopPrefabs = new List<GameObject>();
    List<GameObject> m_hillMidPrefabs = new List<GameObject>();

    /// <summary>
    /// Pool laid out as [index of the prefab in m_topObstacles, slot]; m_spawnedIndex holds the
    /// next slot to hand out for each prefab.
    /// </summary>
    GameObject[,] m_spawnedObstacles;
    int[] m_spawnedIndex;

    /// <summary>
    /// Taken from the hamster in UpdatePaths; its m_groundObject is the piece currently under the
    /// hamster.
    /// </summary>
    EPGroundFollow m_groundFollow = null;
    /// <summary>
    /// The last ground piece seen, kept so that a change of ground piece can be detected and the
    /// piece left behind removed.
    /// </summary>
    EPPathPiece m_hamsterGroundObject = null;
    float m_distTraveled = 0.0f;
    int m_coinsEarned = 0;
    int m_enemiesKilled = 0;
    /// <summary>
    /// Percent from 0 to 100, recomputed in AddDistanceTraveled and compared with layout difficulty
    /// in EPPathPiece.
    /// </summary>
    int m_currentDifficulty = 10;
    bool m_gameOver = false;
    bool m_gameStarted = false;

	/// <summary>
	/// One branch of track. It holds its current shape, the goal for that shape, progress toward
	/// that goal, the net hill angle still to undo, and its live pieces in spawn order, with the
	/// last entry as the open end.
	/// </summary>
	public class Path
	{
  		public PathShape m_pathShape;
      	public float m_goal;
      	public float m_cumulativeGoal;
      	/// <summary>
      	/// Net angle value: the goal values of pieces spawned during a hill start are added, and
      	/// those spawned during a hill end are subtracted. ChangePathShape makes it the end stage's
      	/// goal, and PickNextPiece only offers end pieces that fit inside it.
      	/// </summary>
      	public float m_inclineAngle;
      	public List<EPPathPiece> m_pieces = new List<EPPathPiece>();
		public int m_pathIdx;
	}

    /// <summary>
    /// Set in Awake, so the most recently woken EPManager is the one returned.
    /// </summary>
    static EPManager m_instance = null;

    public static EPManager GetInstance() {
        return m_instance;
    }

	public int GetDistanceTraveled () {
		return (int)m_distTraveled;
	}

    public void StartRun() {
        m_gameStarted = true;
        EPHamster.GetInstance().StartRun();
    }

    public void AddCoinsCollected() {
        ++m_coinsEarned;
    }

    public int GetCoinsEarned() {
        return m_coinsEarned;
    }

    public void AddKilledEnemy() {
        ++m_enemiesKilled;
    }

    public int GetEnemiesKilled() {
        return m_enemiesKilled;
    }

    public void AddDistanceTraveled(float dist) {
        m_distTraveled += m_distFactor * dist;
        HUD.GetInstance().SetGUIDistText("" + (int)m_distTraveled);
        // Example: at 250 counted units with a cap of 1000, difficulty is (int)(0.25 * 100) = 25.
        // It stays at 100 past 1000.
        m_currentDifficulty = (int)(Mathf.Clamp01(m_distTraveled / m_distToMaxDifficulty) * 100.0f);
    }

    public int GetDifficulty() {
        return m_currentDifficulty;
    }

    public float GetDifficultySpeed() {
        // The same 0 to 1 ratio that GetDifficulty scales to a percent.
        return Mathf.Clamp01(m_distTraveled / m_distToMaxDifficulty);
    }

    public bool IsGameOver() {
        return m_gameOver;
    }

    public void GameOver() {
        // The guard makes repeated calls schedule only one Reset, which runs 2 seconds later
        // through Invoke by method name.
        if (!m_gameOver) {
            m_gameOver = true;
            Invoke("Reset", 2.0f);
        }
    }

    /// <summary>
    /// Hands out the next pooled instance of the prefab, moved to location and left inactive until
    /// EPPieceLayout.PlayObstacleAnims activates it. Returns null when the prefab is not pooled,
    /// and the caller then instantiates its own copy.
    /// </summary>
    public GameObject SetTopObstacle(GameObject prefab, Transform location) {
        int idx = -1;
        for (int i = 0; i < m_topObstacles.Length; ++i) {
            if (prefab == m_topObstacles[i]) {
                idx = i;
                break;
            }
        }

        if (idx == -1)
            return null;

        // Slots are reused in a ring. With a reserve of 16, the 17th request for a prefab moves
        // the first instance again, wherever it was.
        GameObject obj = m_spawnedObstacles[idx, m_spawnedIndex[idx]];
        obj.transform.position = location.position;
        obj.transform.rotation = location.rotation;
        obj.SetActive(false);
        ++m_spawnedIndex[idx];
        if (m_spawnedIndex[idx] == m_obstacleReserve)
            m_spawnedIndex[idx] = 0;
        return obj;
    }

    public void Reset() {
        MonoSingleton<GUIViewCore>.Instance.SwitchController("EndGameTally");
    }

    /// <summary>
    /// Spawns the pieces that continue a path's last piece, one for each of its end connections.
    /// </summary>
    void GenerateNext(int pathIdx) {
        EPPathPiece currPiece = m_paths[pathIdx].m_pieces[m_paths[pathIdx].m_pieces.Count - 1];

        for (int i = 0; i < currPiece.m_endConnections.Length; ++i) {
            // A split, or the start path, opens a new Path for each connection so that each branch
            // has its own shape and goal. A new Path starts as Straight, so ChangePathShape draws
            // its first shape from the Straight list, and pathIdx is then redirected to it.
            if (currPiece.m_endConnections.Length > 1 ||
                pathIdx == 0)
            {
                Path path = new Path();
                m_paths.Add(path);
                ChangePathShape(m_paths.Count - 1);
                pathIdx = m_paths.Count - 1;
            }

            GameObject prefab = PickNextPiece(pathIdx);
            GameObject obj = Instantiate(prefab, currPiece.m_endConnections[i].position,
                                               currPiece.m_endConnections[i].rotation) as GameObject;

            EPPathPiece newPiece = obj.GetComponent<EPPathPiece>();
            // Moves the new piece along its start connection's forward by that connection's local
            // z, scaled by the piece's z scale. This accounts for where the start connection sits
            // relative to the pivot.
            newPiece.transform.position += newPiece.m_startConnection.forward * newPiece.transform.localScale.z * newPiece.m_startConnection.localPosition.z;

            // Tracks the net hill angle: values are added while a hill starts and subtracted while
            // it levels out.
            if (m_paths[pathIdx].m_pathShape == PathShape.HillUpStart ||
                m_paths[pathIdx].m_pathShape == PathShape.HillDownStart) {
                m_paths[pathIdx].m_inclineAngle += newPiece.m_goalValue;
            }
            else if (m_paths[pathIdx].m_pathShape == PathShape.HillUpEnd ||
                     m_paths[pathIdx].m_pathShape == PathShape.HillDownEnd) {
                m_paths[pathIdx].m_inclineAngle -= newPiece.m_goalValue;
            }

            // Branch pieces go into the newest path without counting toward its goal. Otherwise
            // the piece's goal value advances the path toward its next shape change.
            if (currPiece.m_endConnections.Length > 1) {
                m_paths[m_paths.Count - 1].m_pieces.Add(newPiece);
                newPiece.m_pathIdx = m_paths.Count - 1;
            }
            else {
                m_paths[pathIdx].m_cumulativeGoal += newPiece.m_goalValue;
                m_paths[pathIdx].m_pieces.Add(newPiece);
                newPiece.m_pathIdx = pathIdx;
            }

        }
    }

    void Awake() {
        m_instance = this;

        // Create the InGame camera
        Instantiate(m_followCameraPrefab, transform.position, transform.rotation);
        // The follow camera instantiated above is handed to the GUI as its observer camera.
        MonoSingleton<GUIViewCore>.Instance.ObserverCamera = EPFollowCamera.GetInstance().camera;

        // Get ready to spawn pipes
        Path startPath = new Path();
        // The start piece is already in the scene rather than spawned, and it forms path 0.
        startPath.m_pieces.Add(m_startPiece);
        m_paths.Add(startPath);

        // HillUp, HillDown and the End shapes are never listed, because ChangePathShape reaches
        // them only from the previous hill stage.
        if (m_straightConnections.m_straight) {
            m_straightValidShapes.Add(PathShape.Straight);
        }
        if (m_straightConnections.m_split) {
            m_straightValidShapes.Add(PathShape.Split);
        }
        if (m_straightConnections.m_turn) {
            m_straightValidShapes.Add(PathShape.TurnLeft);
            m_straightValidShapes.Add(PathShape.TurnRight);
        }
        if (m_straightConnections.m_hill) {
            m_straightValidShapes.Add(PathShape.HillDownStart);
            m_straightValidShapes.Add(PathShape.HillUpStart);
        }

        if (m_splitConnections.m_straight) {
            m_splitValidShapes.Add(PathShape.Straight);
        }
        if (m_splitConnections.m_split) {
            m_splitValidShapes.Add(PathShape.Split);
        }
        if (m_splitConnections.m_turn) {
            m_splitValidShapes.Add(PathShape.TurnLeft);
            m_splitValidShapes.Add(PathShape.TurnRight);
        }
        if (m_splitConnections.m_hill) {
            m_splitValidShapes.Add(PathShape.HillDownStart);
            m_splitValidShapes.Add(PathShape.HillUpStart);
        }

        if (m_turnConnections.m_straight) {
            m_turnRightValidShapes.Add(PathShape.Straight);
            m_turnLeftValidShapes.Add(PathShape.Straight);
        }
        if (m_turnConnections.m_split) {
            m_turnRightValidShapes.Add(PathShape.Split);
            m_turnLeftValidShapes.Add(PathShape.Split);
        }
        if (m_turnConnections.m_turn) {
            m_turnRightValidShapes.Add(PathShape.TurnLeft);
            m_turnRightValidShapes.Add(PathShape.TurnRight);
            m_turnLeftValidShapes.Add(PathShape.TurnLeft);
            m_turnLeftValidShapes.Add(PathShape.TurnRight);
        }
        if (m_turnConnections.m_hill) {
            m_turnRightValidShapes.Add(PathShape.HillDownStart);
            m_turnRightValidShapes.Add(PathShape.HillUpStart);
            m_turnLeftValidShapes.Add(PathShape.HillDownStart);
            m_turnLeftValidShapes.Add(PathShape.HillUpStart);
        }

        if (m_hillConnections.m_straight) {
            m_hillValidShapes.Add(PathShape.Straight);
        }
        if (m_hillConnections.m_split) {
            m_hillValidShapes.Add(PathShape.Split);
        }
        if (m_hillConnections.m_turn) {
            m_hillValidShapes.Add(PathShape.TurnLeft);
            m_hillValidShapes.Add(PathShape.TurnRight);
        }
        if (m_hillConnections.m_hill) {
            m_hillValidShapes.Add(PathShape.HillDownStart);
            m_hillValidShapes.Add(PathShape.HillUpStart);
        }

        // A prefab with several flags set lands in several lists.
        for (int i = 0; i < m_pathPieces.Length; ++i) {
            EPPathPiece poss = m_pathPieces[i].GetComponent<EPPathPiece>();
            if (poss.m_straight) {
                m_straightPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_split) {
                m_splitPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_turnLeft) {
                m_turnLeftPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_turnRight) {
                m_turnRightPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_hillBottom) {
                m_hillBottomPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_hillTop) {
                m_hillTopPrefabs.Add(m_pathPieces[i]);
            }
            if (poss.m_hillMid) {
                m_hillMidPrefabs.Add(m_pathPieces[i]);
            }
        }

        // Pre-instantiates m_obstacleReserve inactive copies of each pooled prefab, each named
        // with a slot suffix, for SetTopObstacle to hand out.
        m_spawnedObstacles = new GameObject[m_topObstacles.Length, m_obstacleReserve];
        m_spawnedIndex = new int[m_topObstacles.Length];
        for (int obsIdx = 0; obsIdx < m_topObstacles.Length; ++obsIdx) {
            m_spawnedIndex[obsIdx] = 0;
            for (int reserveIdx = 0; reserveIdx < m_obstacleReserve; ++reserveIdx) {
                Vector3 spawnLoc = Vector3.zero;
                spawnLoc.y = -5000;
                m_spawnedObstacles[obsIdx, reserveIdx] = Instantiate(m_topObstacles[obsIdx],
                    spawnLoc, Quaternion.identity) as GameObject;
                m_spawnedObstacles[obsIdx, reserveIdx].name = m_spawnedObstacles[obsIdx, reserveIdx].name + reserveIdx;
                m_spawnedObstacles[obsIdx, reserveIdx].SetActive(false);
            }
        }
    }

    void Start () {
        EPFollowCamera.GetInstance().gameObject.SetActive(false);

        HUD.GetInstance().SetGUIDistText("" + (int)m_distTraveled);
        GUIViewText txt = HUD.GetInstance().GetGUICoinsText();
        string coinCount = "" + StatManager.GetInstance().GetCoinCount();
        // The coin text and its TextReaction dark text both show the stored coin count.
        HUD.GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = coinCount;
        txt.DisplayText = coinCount;


        // Gives path 0 a shape and goal before any piece is generated.
        ChangePathShape(0);
	}

    void Update () {
        // Paths are only generated between StartRun and GameOver.
        if (m_gameStarted && !m_gameOver) {
            UpdatePaths();
        }
    }

    void UpdatePaths() {
        // Cached on first use once the hamster exists.
        if (m_groundFollow == null &&
            EPHamster.GetInstance() != null)
            m_groundFollow = EPHamster.GetInstance().GetComponent<EPGroundFollow>();

        // When the hamster moves onto a new piece, the piece it left is dropped from its path and
        // removed. If the new piece is on another path, ValidatePaths first clears every other
        // branch.
        if (m_groundFollow.m_groundObject != null &&
            m_hamsterGroundObject != m_groundFollow.m_groundObject) {
            if (m_hamsterGroundObject != null) {
                if (m_hamsterGroundObject.m_pathIdx != m_groundFollow.m_groundObject.m_pathIdx) {
                    ValidatePaths(m_groundFollow.m_groundObject.m_pathIdx);
                }
                m_paths[m_hamsterGroundObject.m_pathIdx].m_pieces.Remove(m_hamsterGroundObject);
                m_hamsterGroundObject.RemovePiece();
            }
            m_hamsterGroundObject = m_groundFollow.m_groundObject;
        }

        // Count is read on each pass, so paths that GenerateNext adds during this loop are visited
        // in the same frame.
        for (int i = 0; i < m_paths.Count; ++i) {
            if (m_paths[i].m_pieces.Count == 0)
                continue;

            for (int j = 0; j < m_paths[i].m_pieces[m_paths[i].m_pieces.Count - 1].m_endConnections.Length; ++j) {
                // m_spawnedConnections makes each piece extend its path only once, when the
                // hamster comes within m_spawnPieceDist of any of its end connections.
                if (m_paths[i].m_pieces[m_paths[i].m_pieces.Count - 1].m_spawnedConnections == false &&
                    Vector3.Distance(EPHamster.GetInstance().transform.position, m_paths[i].m_pieces[m_paths[i].m_pieces.Count - 1].m_endConnections[j].position) < m_spawnPieceDist) {
                    m_paths[i].m_pieces[m_paths[i].m_pieces.Count - 1].m_spawnedConnections = true;
                    GenerateNext(i);
                }
            }

            // Example: a Straight goal of 320 with pieces worth 100 each changes shape after the
            // fourth piece is generated (400 >= 320).
            if (m_paths[i].m_cumulativeGoal >= m_paths[i].m_goal) {
                ChangePathShape(i);
            }

        }
    }

    /// <summary>
    /// Moves a path from its current shape to the next one, draws that shape's goal, and resets
    /// progress to zero.
    /// </summary>
    void ChangePathShape(int pathIdx) {
        PathShape next = PathShape.Straight;
        switch (m_paths[pathIdx].m_pathShape) {
            case PathShape.Straight:
                next = m_straightValidShapes[Random.Range(0, m_straightValidShapes.Count)];
                break;
            case PathShape.Split:
                next = m_splitValidShapes[Random.Range(0, m_splitValidShapes.Count)];
                break;
            case PathShape.TurnLeft:
                next = m_turnLeftValidShapes[Random.Range(0, m_turnLeftValidShapes.Count)];
                break;
            case PathShape.TurnRight:
                next = m_turnRightValidShapes[Random.Range(0, m_turnRightValidShapes.Count)];
                break;
            case PathShape.HillUpStart:
                next = PathShape.HillUp;
                break;
            case PathShape.HillDownStart:
                next = PathShape.HillDown;
                break;
            case PathShape.HillUp:
                next = PathShape.HillUpEnd;
                break;
            case PathShape.HillDown:
                next = PathShape.HillDownEnd;
                break;
            case PathShape.HillUpEnd:
            case PathShape.HillDownEnd:
                // Once a hill levels out, the next shape comes from the hill list.
                next = m_hillValidShapes[Random.Range(0, m_hillValidShapes.Count)];
                break;
        }

        switch (next) {
            case PathShape.Straight:
                m_paths[pathIdx].m_goal = Random.Range(m_straightMin, m_straightMax);
                break;
            case PathShape.Split:
                // A goal of 1 ends the split stage after a single piece whose goal value is at
                // least 1.
                m_paths[pathIdx].m_goal = 1;
                break;
            case PathShape.TurnLeft:
            case PathShape.TurnRight:
                m_paths[pathIdx].m_goal = Random.Range(m_turnMin, m_turnMax);
                break;
            case PathShape.HillUpStart:
            case PathShape.HillDownStart:
                m_paths[pathIdx].m_goal = Random.Range(m_hillAngMin, m_hillAngMax);
                break;
            case PathShape.HillUp:
            case PathShape.HillDown:
                m_paths[pathIdx].m_goal = Random.Range(m_hillMin, m_hillMax);
                break;
            case PathShape.HillUpEnd:
            case PathShape.HillDownEnd:
                // The end stage must undo the accumulated incline; for example, start pieces worth
                // 30 in total give an end goal of 30.
                m_paths[pathIdx].m_goal = m_paths[pathIdx].m_inclineAngle;
                break;
        }
        m_paths[pathIdx].m_pathShape = next;
        m_paths[pathIdx].m_cumulativeGoal = 0;
    }

    /// <summary>
    /// Returns a random prefab from the list for the path's current shape, so each list consulted
    /// must be non-empty.
    /// </summary>
    GameObject PickNextPiece(int pathIdx) {
        switch (m_paths[pathIdx].m_pathShape) {
            case PathShape.Straight:
                return m_straightPrefabs[Random.Range(0, m_straightPrefabs.Count)];
            case PathShape.Split:
                return m_splitPrefabs[Random.Range(0, m_splitPrefabs.Count)];
            case PathShape.TurnRight:
                return m_turnRightPrefabs[Random.Range(0, m_turnRightPrefabs.Count)];
            case PathShape.TurnLeft:
                return m_turnLeftPrefabs[Random.Range(0, m_turnLeftPrefabs.Count)];
            case PathShape.HillUpStart:
                return m_hillBottomPrefabs[Random.Range(0, m_hillBottomPrefabs.Count)];
            case PathShape.HillUp:
                return m_hillMidPrefabs[Random.Range(0, m_hillMidPrefabs.Count)];
            case PathShape.HillUpEnd:
                // Only hill tops whose value fits within the remaining incline are offered; for
                // example, with 20 left a piece worth 30 is skipped. At least one piece must fit.
                List<int> validEndPieces = new List<int>();

                for (int i = 0; i < m_hillTopPrefabs.Count; ++i) {
                    EPPathPiece poss = m_hillTopPrefabs[i].GetComponent<EPPathPiece>();
                    if (poss.m_goalValue <= m_paths[pathIdx].m_inclineAngle) {
                        validEndPieces.Add(i);
                    }
                }
                return m_hillTopPrefabs[validEndPieces[Random.Range(0, validEndPieces.Count)]];
            case PathShape.HillDownStart:
                return m_hillTopPrefabs[Random.Range(0, m_hillTopPrefabs.Count)];
            case PathShape.HillDown:
                return m_hillMidPrefabs[Random.Range(0, m_hillMidPrefabs.Count)];
            case PathShape.HillDownEnd:
                // Same filter as the climb end, applied to hill bottoms for a descent.
                List<int> validHillPieces = new List<int>();

                for (int i = 0; i < m_hillBottomPrefabs.Count; ++i) {
                    EPPathPiece poss = m_hillBottomPrefabs[i].GetComponent<EPPathPiece>();
                    if (poss.m_goalValue <= m_paths[pathIdx].m_inclineAngle) {
                        validHillPieces.Add(i);
                    }
                }
                return m_hillBottomPrefabs[validHillPieces[Random.Range(0, validHillPieces.Count)]];

        }

        return null;
    }

    /// <summary>
    /// Removes the pieces of every branch except path 0 and the path the hamster is now on. Their
    /// Path entries stay in the list, empty, so UpdatePaths skips them.
    /// </summary>
    void ValidatePaths(int currentPathIdx) {
        List<int> toRemove = new List<int>();
        for (int i = 1; i < m_paths.Count; ++i) {
            if (i != currentPathIdx) {
                for (int j = 0; j < m_paths[i].m_pieces.Count; ++j) {
                    m_paths[i].m_pieces[j].RemovePiece();
                }
                m_paths[i].m_pieces.Clear();
            }
        }

        for (int i = 0; i < toRemove.Count; ++i) {
            Debug.Log("Removing Path " + toRemove[i]);
            m_paths.RemoveAt(toRemove[i]);
        }
    }
}
