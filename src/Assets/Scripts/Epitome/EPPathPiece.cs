/*
 * Runs a single track piece from spawn to removal. It plays a random intro animation, fills in its
 * goal value when it is unset, and picks and spawns one obstacle layout suited to the current
 * difficulty. EPManager places the piece and reads m_goalValue, m_endConnections and
 * m_spawnedConnections to grow the track. EPManager calls RemovePiece once the hamster has left
 * the piece, which cleans up the layout and destroys the piece a second later.
 */
using UnityEngine;

public class EPPathPiece : MonoBehaviour {
    public GameObject[] m_bottom;
	/// <summary>
	/// Index into EPManager.m_paths of the path holding this piece, set by EPManager after
	/// instantiation.
	/// </summary>
	public int m_pathIdx;
	public bool m_startPath;
    /// <summary>
    /// Progress this piece adds to its path's goal. When left at 0, Awake uses the distance from
    /// the start connection to the first end connection.
    /// </summary>
    public float m_goalValue;

	/// <summary>
	/// These flags decide which of EPManager's shape lists this prefab joins.
	/// </summary>
	public bool m_straight;
	public bool m_split;
	public bool m_turnLeft;	
	public bool m_turnRight;
	public bool m_hillBottom;	
	public bool m_hillTop;
	public bool m_hillMid;

	[System.Serializable]
	public class ObstacleLayout
	{
		public EPPieceLayout layout;
		public int difficulty;
		public bool hasEnemy;
	}

    public ObstacleLayout[] m_obstacleLayouts;

    public Transform m_startConnection;
    public Transform[] m_endConnections;
    public Animation m_anim;
    public AnimationClip[] m_introAnimClips;

    public float m_minSideSpeedMod = -0.3f;
    public float m_maxSideSpeedMod = 0.3f;
    public Animation[] m_sideAnims;
    public AnimationClip[] m_sideIntroAnimClips;
    /// <summary>
    /// Set once this piece has generated its successors, or when it is removed, so that EPManager
    /// does not extend the track from it again.
    /// </summary>
    public bool m_spawnedConnections = false;

    public bool IsIdle() {
        return (m_state == PieceState.Idle);
    }

    enum PieceState
    {
        Spawning,
        Idle,
        Traversing,
        Removing
    }

    /// <summary>
    /// Starts as Spawning, the enum's default, unless this is the start piece; Update moves it to
    /// Idle once the intro clip stops.
    /// </summary>
    PieceState m_state;

	int m_layoutIdx;

    void Awake() {
		if (m_startPath)
			m_state = PieceState.Idle;
		else {
		    // Determine which intro piece to play
		    int randIdx = Random.Range(0, m_introAnimClips.Length);
		    // Registered under the fixed name introAnim, which Update polls.
		    m_anim.AddClip(m_introAnimClips[randIdx], "introAnim");
		    m_anim.Play("introAnim");
		}

        if (m_sideAnims.Length > 0) {
            for (int i = 0; i < m_sideAnims.Length; ++i) {
                int randSideIdx = Random.Range(0, m_sideIntroAnimClips.Length);
                m_sideAnims[i].AddClip(m_sideIntroAnimClips[randSideIdx], "introAnim");
                // Each side animation plays a random clip, with its speed shifted by a random
                // amount between m_minSideSpeedMod and m_maxSideSpeedMod.
                m_sideAnims[i]["introAnim"].speed += Random.Range(m_minSideSpeedMod, m_maxSideSpeedMod);
                m_sideAnims[i].Play("introAnim");
            }
        }

        if (m_goalValue == 0)
        {
            m_goalValue = Vector3.Distance(m_startConnection.position, m_endConnections[0].position);
        }

        if (m_bottom.Length > 0) {
            for (int i = 0; i < m_bottom.Length; ++i) {
                if (m_bottom[i] != null) {
                    Vector3 correctedForward = m_bottom[i].transform.forward;
                    // Flattens each bottom object's forward onto the horizontal plane, so it keeps
                    // its heading but loses any pitch.
                    correctedForward.y = 0;
                    correctedForward.Normalize();
                    m_bottom[i].transform.forward = correctedForward;
                }
            }
        }

        // Determine which obstacles can appear
		for (int i = 0; i < m_obstacleLayouts.Length; ++i) 
		{
			// A layout counts as having an enemy if any of its obstacle prefabs is tagged Enemy.
			m_obstacleLayouts[i].hasEnemy = false;
			for (int j = 0; j < m_obstacleLayouts[i].layout.m_obstacles.Length; ++j) {
				if (m_obstacleLayouts[i].layout.m_obstacles[j].tag == "Enemy") {
					m_obstacleLayouts[i].hasEnemy = true;
				}
			}
		}
	}

    void Start() {
        // Names the piece by its path and the last index of that path's list, with index 0 marked
        // START and split pieces marked END.
        if (EPManager.GetInstance().m_paths[m_pathIdx].m_pieces.Count - 1 == 0) {
            name = "Path_" + m_pathIdx + "_Index_" + (EPManager.GetInstance().m_paths[m_pathIdx].m_pieces.Count - 1) + "_START";
        }
        else if (m_split) {
            name = "Path_" + m_pathIdx + "_Index_" + (EPManager.GetInstance().m_paths[m_pathIdx].m_pieces.Count - 1) + "_END";
        }
        else {
            name = "Path_" + m_pathIdx + "_Index_" + (EPManager.GetInstance().m_paths[m_pathIdx].m_pieces.Count - 1);
        }


        if (m_obstacleLayouts.Length > 0) {
			int difficulty = EPManager.GetInstance().GetDifficulty();
			int[] validIndices = new int[m_obstacleLayouts.Length];
			int possibleLayouts = 0;
			// Collects layouts whose difficulty is at most the current one; at difficulty 25,
			// layouts rated 0 and 20 qualify but one rated 40 does not.
			for (int i = 0; i < m_obstacleLayouts.Length; ++i) {
				if (m_obstacleLayouts[i].difficulty <= difficulty) {
					validIndices[possibleLayouts] = i;
					++possibleLayouts;
				}
			}
			
			// While the hamster is boosted, layouts with an enemy are preferred if any qualify.
			if (EPHamster.GetInstance() != null && EPHamster.GetInstance().IsBoosted()) {
				int[] validBoostedIndices = new int[possibleLayouts];
				int possibleBoostedLayouts = 0;				
				for (int i = 0; i < possibleLayouts; ++i) {
					if (m_obstacleLayouts[validIndices[i]].hasEnemy) {
						validBoostedIndices[possibleBoostedLayouts] = validIndices[i];
						++possibleBoostedLayouts;
					}
				}
				
				if (possibleBoostedLayouts > 0) {
					m_layoutIdx = validBoostedIndices[Random.Range(0, possibleBoostedLayouts)];
				} else {
					m_layoutIdx = validIndices[Random.Range(0, possibleLayouts)];
				}
			} else {
				// If no layout qualifies, Random.Range(0, 0) returns 0 and the zero-filled array
				// selects layout 0.
				m_layoutIdx = validIndices[Random.Range(0, possibleLayouts)];
			}
			
			m_obstacleLayouts[m_layoutIdx].layout.SpawnLayout();
			// Only the start piece shows its obstacles at once; the pooled obstacles of other
			// pieces stay inactive until PlayObstacleAnims runs.
			if (m_startPath)
				m_obstacleLayouts[m_layoutIdx].layout.PlayObstacleAnims();
		}
	}

    void PlayObstacleAnims() {
        if (m_obstacleLayouts.Length > 0) {
            m_obstacleLayouts[m_layoutIdx].layout.PlayObstacleAnims();
        }
    }

    void Update() {
        switch (m_state) {
            case PieceState.Spawning:
                if (m_anim.IsPlaying("introAnim") == false) {
                    m_state = PieceState.Idle;
                }
                break;
            case PieceState.Idle:
                break;
            case PieceState.Removing:
                break;
        }
    }

    public void RemovePiece() {
        m_state = PieceState.Removing;
		// Stops EPManager from spawning more pieces off this one.
		m_spawnedConnections = true;
		if (m_startPath) {
			GameObject.Find ("StartPipe").SetActive(false);
		}

        if (m_obstacleLayouts.Length > 0) {
            m_obstacleLayouts[m_layoutIdx].layout.CleanUpLayout();
        }
        // Destruction is delayed one second through Invoke by name.
        Invoke("DestroyPiece", 1.0f);
    }

    void DestroyPiece() {
        Destroy(gameObject);
    }
}
