/*
 * Runs one turn-based stage on a grid of cells addressed by r and q coordinates. Start builds the
 * grid and then either rebuilds the board from tile states saved in StateManager or generates a
 * new board: player, exit or data cube, obstacles and enemies. Update drives a turn cycle of
 * Player, PlayerAnimation, AI and AIAnimation. The animation states only advance when
 * AnimationComplete is invoked. LateUpdate redraws cell highlights for the current playerMode.
 * Stage-ending callbacks change playState so the turn loop stops, show a menu and may start the
 * ShowAd coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;

//Inheritors of this class must be attached to the manager game object.
//This class retains data and is made serializable, because we want to preserve data after level loads, so we dont make it a singleton.
[System.Serializable]
public class GameManager : MonoBehaviour
{
    private StageUI ui;
    private GridManager grid;
    /// <summary>
    /// Each manager has its own CellUtil, which is initialized in Start rather than in its
    /// constructor.
    /// </summary>
    private CellUtil util = new CellUtil();
    /// <summary>
    /// The stage opens on the player's turn; only Update, AnimationComplete and the tap handlers
    /// change this.
    /// </summary>
    private Turn currentTurn = Turn.Player;
    private AnimationQueue animQueue;
    /// <summary>
    /// The player's CellObject. Null checks guard its use throughout, because it may be missing
    /// after the player is destroyed.
    /// </summary>
    private CellObject player;

    /// <summary>
    /// Decides how ProcessInput routes a tap and what LateUpdate highlights. PrepareNormalMode,
    /// PrepareJumpMode and PrepareMegaAttackMode set it.
    /// </summary>
    public PlayerMode playerMode;
    public GameObject playerPrefab;
    /// <summary>
    /// One entry is picked at random for each obstacle, so the array must have at least one prefab.
    /// </summary>
    public GameObject[] obstaclePrefabs;
    public GameObject exitPrefab;
	public GameObject dataCubePrefab;
    public GameObject enemySoldierPrefab;
    public GameObject enemyBomberPrefab;
    public GameObject enemySniperPrefab;
    public GameObject enemyHeavyPrefab;
    public GameObject enemySuperSoldierPrefab;
    /// <summary>
    /// Passed to every MoveAnimation created by CreateMoveAnim.
    /// </summary>
    public float movementSpeed = 1.0f;
    /// <summary>
    /// Turn logic in Update only runs while this is Playing. Pause and end-of-stage methods set
    /// other values to stop it.
    /// </summary>
    PlayState playState = PlayState.Playing;
    /// <summary>
    /// Set and cleared by taps in normal mode and read by LateUpdate to choose which ranges to
    /// draw.
    /// </summary>
    CellObject currentHighlightedObject;

    /// <summary>
    /// Makes the board snapshot happen once per player turn. It is set after storing and cleared
    /// during AIAnimation.
    /// </summary>
    private bool tileInfoSaved = false;

    //Called before all GameObjects are initialized. 
    //include Awake code that must run before GameObjects read data from the GameManager.

    public virtual void Awake()
    {
        // Only logs an error; the manager keeps running without the tag.
        if (this.gameObject.CompareTag(Constants.MANAGER_TAG) == false)
            Debug.LogError("Manager object must have the Manager tag!");
    }
    //Called before the first frame of gameplay. This is where we initialize game.
    public virtual void Start()
    {
        ui = (StageUI)FindObjectOfType(typeof(StageUI)); //must be done here at it would otherwise be looked up before the game object is awakened.
        util.Initialize(); //must be done here, if it's done within the CellUtil(), this would happen on every copy.

        grid = (GridManager)FindObjectOfType(typeof(GridManager)); //must be done after its been created. Looking it up here triggers awake, so this downtime occurs at game start rather than first access.
        animQueue = (AnimationQueue)this.GetComponent(typeof(AnimationQueue));

        // The grid must exist before any object is placed, because both loading branches call
        // CellAtPosition or PositionLogically.
        GenerateGrid();

        StateManager curState = StateManager.Instance();
        
        // Restore path: each saved TileState is rebuilt from its type, coordinates and rotation.
        // Obstacles pick a random prefab again, so their model can differ from the one saved.
        if (curState.IsTileDataAvailable())
        {
            Debug.Log ("Stage info available: " + curState.TileStates().Length);
            foreach(TileState state in curState.TileStates()) {
                if (state.objectType == ObjectType.Player) {
                    player = (CellObject)Instantiate(playerPrefab).GetComponent(typeof(CellObject));
                    Cell cellToPositionAt = grid.CellAtPosition(state.r, state.q);
                    PositionLogicallyAndPhysically(player, cellToPositionAt);
                    player.transform.rotation = state.rotation;
                    continue;
                }
                if (state.objectType == ObjectType.Obstacle) {
                    var randomIndex = UnityEngine.Random.Range(0, obstaclePrefabs.Length);
                    var obstaclePrefab = obstaclePrefabs[randomIndex];
                    var obstacle = (CellObject)Instantiate(obstaclePrefab).GetComponent(typeof(CellObject));
                    Cell cellToPositionAt = grid.CellAtPosition(state.r, state.q);
                    // Obstacles use the hideCell overload, so the cell's own model stops rendering
                    // under them.
                    PositionLogicallyAndPhysically(obstacle, cellToPositionAt, true);
                    obstacle.transform.rotation = state.rotation;
                    continue;
                }
                if (state.objectType == ObjectType.Exit) {
                    var exit = (CellObject)Instantiate(exitPrefab).GetComponent(typeof(CellObject));
                    Cell cellToPositionAt = grid.CellAtPosition(state.r, state.q);
                    PositionLogicallyAndPhysically(exit, cellToPositionAt);
                    exit.transform.rotation = state.rotation;
                    continue;
                }
                if (state.objectType == ObjectType.DataCube) {
                    var dataCube = (CellObject) Instantiate(dataCubePrefab).GetComponent(typeof(CellObject));
                    Cell cellToPositionAt = grid.CellAtPosition(state.r, state.q);
                    PositionLogicallyAndPhysically(dataCube, cellToPositionAt);
                    dataCube.transform.rotation = state.rotation;
                    continue;
                }
                if (state.objectType == ObjectType.Enemy)
                {
                    GameObject enemyPrefab = null;

                    // Picks the prefab matching the saved enemy type, mirroring the prefabs
                    // GenerateEnemies can produce.
                    switch(state.enemyType)
                    {
                        case EnemyType.Soldier:
                            enemyPrefab = enemySoldierPrefab;
                            break;
                        case EnemyType.Bomber:
                            enemyPrefab = enemyBomberPrefab;
                            break;
                        case EnemyType.Sniper:
                            enemyPrefab = enemySniperPrefab;
                            break;
                        case EnemyType.Heavy:
                            enemyPrefab = enemyHeavyPrefab;
                            break;
                        case EnemyType.SuperSoldier:
                            enemyPrefab = enemySuperSoldierPrefab;
                            break;
                    }

                    var enemy = (CellObject)Instantiate(enemyPrefab).GetComponent(typeof(CellObject));
                    Cell cellToPositionAt = grid.CellAtPosition(state.r, state.q);
                    PositionLogicallyAndPhysically(enemy, cellToPositionAt);
                    enemy.transform.rotation = state.rotation;
                }
            }
        }
        else
        {
            // Fresh generation. The player must be placed first, because obstacle and enemy
            // placement look up the player's cell in ObjectCellDict to keep their spawns away from
            // it.
            player = GenerateAndPositionPlayer();
            
            //Instantiate in code at startup, this is how we get physics to work - the incorrectly placed GOs aren't destroyed straight away.
            int level = curState.CurrentLevelNumber();
            // The final level places a data cube instead of an exit.
            if (level == Constants.FINAL_LEVEL_NUMBER) 
            {
                GenerateAndPlaceDataCube();
            }
            else 
            {
                GenerateAndPlaceExit();    
            }

            // The exit or data cube is already placed before obstacles and enemies draw their
            // cells from util.AllEmptyCells().
            GenerateAndPositionObstacles();
            GenerateEnemies();
            PositionEnemies();
        }

        // Saved player stats override the prefab's defaults for both the restore path and the
        // fresh path.
        if (curState.IsPlayerStateAvailable()) 
        {
            Debug.Log("Player State available");
            curState.AssignPlayerStateToStats(player.playerStats);
        }

		// Jump and mega attack labels are set once here; Update refreshes them on later frames.
		ui.UpdateJumpAmmoLabel(player.playerStats.jump.current, player.playerStats.jump.max);
		ui.UpdateMegaAttackAmmoLabel(player.playerStats.megaAttack.current, player.playerStats.megaAttack.max);

        // Every stage starts in normal mode.
        PrepareNormalMode(); 
    }

    private void GenerateAndPlaceExit() 
    {
        // Spawns near the end of the grid opposite the player: the column with the smallest q, at
        // its largest r. The player goes to the largest q at its smallest r.
        var exit = (CellObject)Instantiate(exitPrefab).GetComponent(typeof(CellObject));
        int minQ = grid.MinQ();
        int maxR = grid.MaxRForQ(minQ);
        List<Cell> neighbouringCells = util.NeighbourCells(maxR, minQ, 1, 0);
        // neighbouringCells must be non-empty. Random.Range(0, 0) returns 0, and indexing an empty
        // list throws.
        Cell exitCell = neighbouringCells[UnityEngine.Random.Range(0, neighbouringCells.Count)];
        PositionLogicallyAndPhysically(exit, exitCell);
    }

	private void GenerateAndPlaceDataCube() 
	{
		var cube = (CellObject)Instantiate(dataCubePrefab).GetComponent(typeof(CellObject));
		int minQ = grid.MinQ();
		int maxR = grid.MaxRForQ(minQ);
        // Same corner as the exit, but with 2 instead of 1 as the third argument to
        // NeighbourCells.
        List<Cell> neighbouringCells = util.NeighbourCells(maxR, minQ, 2, 0);
		Cell cubeCell = neighbouringCells[UnityEngine.Random.Range(0, neighbouringCells.Count)];
		PositionLogicallyAndPhysically(cube, cubeCell);
	}

	 private void GenerateAndPositionObstacles() 
	 {
		// Cells within reach of the player are left out, so no obstacle lands right next to the
		// spawn.
		List<Cell> nonMovementCells = util.NeighbourCells(grid.ObjectCellDict()[player].r, grid.ObjectCellDict()[player].q, 2, 0);
		List<Cell> allEmptyCellsBeforeObstacles = util.AllEmptyCells();  
        // Except also drops duplicates, and the result is copied so picked cells can be removed.
        IList<Cell> emptyCells = allEmptyCellsBeforeObstacles.Except(nonMovementCells).ToList();

		// The count comes from the level number. It must not exceed emptyCells.Count, or the
		// random pick indexes an empty list.
		for (int i = Helper.ObstacleCountForLevel(StateManager.Instance().CurrentLevelNumber()); 0 < i; i--) 
		{
			var randomIndex = UnityEngine.Random.Range(0, obstaclePrefabs.Length);
			var obstaclePrefab = obstaclePrefabs[randomIndex];
			var obstacle = (CellObject)Instantiate(obstaclePrefab).GetComponent(typeof(CellObject));
			Cell randomCell = emptyCells[UnityEngine.Random.Range(0, emptyCells.Count)];
            // Removing each picked cell means no two obstacles share a cell.
            emptyCells.Remove(randomCell);
			PositionLogicallyAndPhysically(obstacle, randomCell, true);
		};
	}

    private void GenerateEnemies()
    {
        int currentLevel = StateManager.Instance().CurrentLevelNumber();
        int enemyCount = Helper.EnemyCountForLevel(currentLevel);
        bool heavyGenerated = false;
        bool superSoldierGenerated = false;

        for (int i = enemyCount; i > 0; i--)
        {
            // Range(0, 10) yields 0 to 9. Values 0 to 2 give a soldier (30%), 3 to 5 a sniper
            // (30%) and 6 to 9 a bomber (40%).
            var random = UnityEngine.Random.Range(0, 10);
            GameObject enemyPrefab = null; 
            
            //Enemy Probability weights
            if (random < 3)
            {
                enemyPrefab = enemySoldierPrefab;

                // A roll of 0 can upgrade the soldier to a super soldier, at most once per stage
                // and only from SUPER_SOLDIER_MIN_SECTOR. A roll of 1 can likewise make one heavy.
                // Example, with the level at or above both thresholds, rolls 0, 0, 1: super
                // soldier, soldier, heavy.
                if (currentLevel >= Constants.SUPER_SOLDIER_MIN_SECTOR && !superSoldierGenerated && random == 0)
                {
                    enemyPrefab = enemySuperSoldierPrefab;
                    superSoldierGenerated = true;
                }

                if (currentLevel >= Constants.HEAVY_MIN_SECTOR && !heavyGenerated && random == 1)
                {
                    enemyPrefab = enemyHeavyPrefab;
                    heavyGenerated = true;
                }
            }
            else if (random < 6) 
            {
                enemyPrefab = enemySniperPrefab;
                
            }
            else 
            {
                enemyPrefab = enemyBomberPrefab;
            }

            // Enemies are only instantiated here. PositionEnemies later finds them through
            // FindObjectsOfType and places them.
            Instantiate(enemyPrefab);
        };
    }

    private void GenerateGrid() 
    {
        grid.CreateGrid();
    }

    private CellObject GenerateAndPositionPlayer() 
    {
        CellObject player = (CellObject)Instantiate(playerPrefab).GetComponent(typeof(CellObject));

        int maxQ = grid.MaxQ();
        // Player spawn is a random cell near the column with the largest q, at its smallest r.
        int minR = grid.MinRForQ(maxQ);
        List<Cell> neighbouringCells = util.NeighbourCells(minR, maxQ, 1, 0);
        Cell playerCell = neighbouringCells[UnityEngine.Random.Range(0, neighbouringCells.Count)];
        
	    PositionLogicallyAndPhysically(player, playerCell);
        return player;
    }

    private void PositionEnemies() 
    {
        //skip cells that player could move
        List<Cell> nonMovementCells = util.NeighbourCells(grid.ObjectCellDict()[player].r, grid.ObjectCellDict()[player].q, 2, 0);
        List<Cell> allEmptyCells = util.AllEmptyCells();
        IList<Cell> emptyCells = allEmptyCells.Except(nonMovementCells).ToList();

        // Each enemy takes a distinct random empty cell, so there must be at least as many cells
        // as enemies.
        List<CellObject> unsortedEnemyList = UnsortedEnemyList();

        foreach (CellObject enemy in unsortedEnemyList)
        {
            Cell randomCell = emptyCells[UnityEngine.Random.Range(0, emptyCells.Count)];
            emptyCells.Remove(randomCell);
            PositionLogicallyAndPhysically(enemy, randomCell);
        }
    }

    private void PositionLogicallyAndPhysically(CellObject cellObject, Cell cell) 
    {
        // Registers the object in the grid's logical map first. The transform is then moved onto
        // the cell with its height replaced by the shared occupant height. Example: a cell at (3,
        // 0, 5) with cellOccupantYPos 0.5 puts the object at (3, 0.5, 5).
        grid.PositionLogically(cellObject, cell);
        cellObject.transform.position = cell.transform.position;

        Vector3 objectPosition = cellObject.transform.position;
        objectPosition.y = animQueue.cellOccupantYPos;

        cellObject.transform.position = objectPosition;
    }

    private void PositionLogicallyAndPhysically(CellObject cellObject, Cell cell, bool hideCell) {
        PositionLogicallyAndPhysically(cellObject, cell);
        if (hideCell)
        {
            // For hidden cells the object is moved back to the cell's exact position, undoing the
            // height change. Disabling the cell model's renderer lets the obstacle stand in place
            // of the cell's model.
            cellObject.transform.position = cell.transform.position;
            var childModel = cell.model.GetComponent<Renderer>();
            childModel.enabled = false;
        }
    }
    
    public virtual void Update()
    {
        if (playState == PlayState.Playing) 
        {
            if (player != null) 
            {
                // Labels refresh every frame while playing. With no player, health shows 0/0.
                var playerStats = player.playerStats;
                ui.UpdateHealthLabel(playerStats.health.current, playerStats.health.max);
                ui.UpdateJumpAmmoLabel(playerStats.jump.current, playerStats.jump.max);
                ui.UpdateMegaAttackAmmoLabel(playerStats.megaAttack.current, playerStats.megaAttack.max);
            }                
            else 
                ui.UpdateHealthLabel(0, 0);
	
            if (currentTurn == Turn.Player) {
                // The board is stored at the start of each player turn, before any move, so a
                // reload resumes from that turn's starting board.
                if (!tileInfoSaved)
                {
                    StateManager.Instance().StoreTileStates(grid);
                    tileInfoSaved = true;
                }
                // If the player has no move, jump or mega attack available, the turn passes
                // straight to the AI and PlayerAnimation is skipped.
                if (CanPlayerPerformAnyAction())
                    ProcessInput();
                else
                {
                    Debug.Log("No valid moves available for player. Handing over the turn to AI.");
                    currentTurn = Turn.AI;
                }
            }
            else if (currentTurn == Turn.PlayerAnimation)
                animQueue.AnimateWithDelegate(gameObject);
            else if (currentTurn == Turn.AI)
                ProcessAI();
            else if (currentTurn == Turn.AIAnimation)
            {
                animQueue.AnimateWithDelegate(gameObject);
                // Cleared so the next player turn stores a fresh snapshot.
                tileInfoSaved = false;
            }
        }
    }

    public virtual bool CanPlayerPerformAnyAction()
    {
        // Returns false with no player. Otherwise returns true if there is any normal move cell,
        // or jump ammo with at least one jump cell, or mega attack ammo with an enemy in a mega
        // attack cell.
        bool retval = false;
        if (player != null)
        {
            List<Cell> normalMoveCells = util.MovementCellsForObject(player);
            List<Cell> jumpCells = util.JumpCellsForPlayer(player);
            List<Cell> megaAttackCells = util.MegaAttackCellsForPlayer(player);

            bool canJump = player.playerStats.jump.current > 0;
            bool canMegaAttack = player.playerStats.megaAttack.current > 0;
            bool hasNormalMoveCells =  normalMoveCells.Count > 0;
            bool hasJumpTargets = (canJump)? jumpCells.Count > 0:false;
            bool canMegaAttackEnemy = false;

            foreach (Cell cell in megaAttackCells)
            {
                if (cell.occupant != null)
                {
                    if (cell.occupant.type == ObjectType.Enemy)
                    {
                        canMegaAttackEnemy = true;
                    break;
                    }
                }
            }

            bool hasMegaAttackTargets = (canMegaAttack)? canMegaAttackEnemy:false;

            retval = (hasNormalMoveCells || hasJumpTargets || hasMegaAttackTargets);
        }

        return retval;
    }

    public virtual void LateUpdate()
    {
        // Runs after Update every frame, including while Time.timeScale is 0. Every mode clears
        // all selections first and then redraws.
        if (playerMode == PlayerMode.Normal) {
            //always deselect
            grid.DeselectAllCells();
            
            if (currentHighlightedObject != null) 
            {
                // A selected enemy shows its attack range plus its own marker. A selected player
                // shows its movement range.
                if (currentHighlightedObject.type == ObjectType.Enemy) {
                    grid.HighlightCellsForAttack(util.AttackCellsForObject(currentHighlightedObject));
                    grid.HighlightEnemyDueToPlayerSelection(grid.ObjectCellDict()[currentHighlightedObject]);
                }
                else if (currentHighlightedObject == player) {
                    grid.HighlightCellsForMovement(util.MovementCellsForObject(player));
                }
            }          

            var currentPlayerCell = CurrentPlayerCell();
            if (currentPlayerCell != null)
                currentPlayerCell.HighlightForPlayer();

            // Enemy cells are marked only during the player's turn.
            if (currentTurn == Turn.Player)    
                HighlightEnemyCells();

        }
        else if (playerMode == PlayerMode.Jump ) {
            // Jump and mega attack modes drop any selection and show only that ability's reach
            // from the player's cell.
            currentHighlightedObject = null;
            grid.DeselectAllCells();
            grid.HighlightCellsForMovement(util.JumpCellsForPlayer(player));
        }
        else if (playerMode == PlayerMode.MegaAttack ) {
            currentHighlightedObject = null;
            grid.DeselectAllCells();
            grid.HighlightCellsForAttack(util.MegaAttackCellsForPlayer(player));
        }
    }

    private void HighlightEnemyCells()
    {
       // Every enemy found must be registered in ObjectCellDict, because the indexer is used
       // without a check.
       foreach(CellObject enemy in UnsortedEnemyList()) {
           Cell enemyCell = grid.ObjectCellDict()[enemy];
           enemyCell.HighlightForEnemy();
       };
    }

    //Animations rely on using the delegate form as it requires different execution behaviour, so we must inform the class once animations are complete
    public virtual void AnimationComplete()
    {
        // PlayerAnimation hands over to the AI. AIAnimation returns control to the player in
        // normal mode. Calls in other turn states change nothing.
        if (currentTurn == Turn.PlayerAnimation)
            currentTurn = Turn.AI;
        else if (currentTurn == Turn.AIAnimation)
        {
            currentTurn = Turn.Player;
            PrepareNormalMode();
        }
    }

    public virtual bool CanPlayerJump()
    {
        return true;
    }

    public virtual void PrepareJumpMode()
    {
        // Without jump ammo the mode stays unchanged, so the request is ignored.
        if (player != null && player.playerStats.jump.current > 0)
            playerMode = PlayerMode.Jump;
    }

    public virtual void PrepareNormalMode()
    {
        playerMode = PlayerMode.Normal;
    }

    public virtual void PrepareMegaAttackMode()
    {
        // Without mega attack ammo the mode stays unchanged.
        if (player != null && player.playerStats.megaAttack.current > 0)
            playerMode = PlayerMode.MegaAttack;
    }

    public virtual void ProcessInput()
    {
        // The mode panel is redrawn every frame of the player's turn. Each state shows the counts
        // of the abilities not in use.
        var playerStats = player.playerStats;

        switch (playerMode)
        {
            case PlayerMode.Normal:
                ui.ShowNormalState(playerStats.jump.current, playerStats.megaAttack.current);
                break;
            case PlayerMode.Jump:
                ui.ShowJumpState(playerStats.megaAttack.current);
                break;
            case PlayerMode.MegaAttack:
                ui.ShowMegaAttackState(playerStats.jump.current);
                break;
        }

        if( Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            var hit = new RaycastHit();
            // Only left-button presses are handled, with a ray of 100 units. The hit collider's
            // parent must carry a Cell component, because the tap handlers use hitCell without a
            // null check.
            if(Physics.Raycast(ray, out hit, 100))
            {
                Debug.DrawLine(ray.origin, hit.point);
                Cell hitCell = (Cell)hit.transform.parent.GetComponent(typeof(Cell));
                
                switch(playerMode) 
                {
                    case PlayerMode.Normal:
                        ProcessPlayerNormalTap(hitCell);
                        break;
                    case PlayerMode.Jump: 
                        ProcessPlayerJumpTap(hitCell);
                        break;
                    case PlayerMode.MegaAttack: 
                        ProcessPlayerMegaAttackTap(hitCell);
                        break;
                }
            }
        }
    }

    private void ProcessAI()
    {
        // Runs once per AI turn. All decisions are made on the logical grid at once, and the
        // queued animations play afterwards in AIAnimation.
        ui.ShowAIState();
        List<CellObject> enemyList = EnemyList();

        // Enemies already in range attack and are removed from the list, so only the rest move in
        // pass two.
        enemyList = AIPass1(enemyList);
        AIPass2(enemyList);

        currentTurn = Turn.AIAnimation;
    }

    //AI knowledge
	/*
        if attack range covers player - > attack instantly, because no movement required, and this is what our player wants.
        if not attack in pass 2

		NOTE: The order the enemies are evaluated in can affect decisions - could take this into account.
	*/

    private List<CellObject> AIPass1(List<CellObject> enemyList) 
    {
        List<CellObject> nonAttackingEnemies = new List<CellObject>();
        foreach (var enemy in enemyList)
        {
            List<Cell> enemyAttackCells = util.AttackCellsForObject(enemy);

            // With no player, CurrentPlayerCell is null, so no enemy attacks and every enemy is
            // passed on.
            if (enemyAttackCells.Contains(CurrentPlayerCell()))
            {
                var attackAnimation = new AttackAnimation(enemy, player, enemy.AttackStyle());
                animQueue.AddAnimation(attackAnimation);
            }
            else
            {
                nonAttackingEnemies.Add(enemy);
            }
        }
        return nonAttackingEnemies;
    }

	/*
        create set of cells for movement
        
        for each move cell:
        	if move cell + attack cells for enemy covers player - > store the move cell to set A
        	else if move cell + attack cells for enemy cover any cell the player can move to - > store the move cell to set B

        if set A is not empty - > pick the move cell that is the furthest away from player
		else if set B is not empty - > pick a random cell from set B
		else - > move away from the player when close, otherwise move towards the player

        NOTE: The order the enemies are evaluated in can affect the decisions - could take this into account.
	*/
    private void AIPass2(List<CellObject> enemyList) 
    {       
        List<Cell> playerRanges = null;

        if (player != null)
        {
            // The player's movement cells are computed once, from the player's position before the
            // AI turn.
            playerRanges = util.MovementCellsForObject(player);

            foreach (var enemy in enemyList)
            {
                List<Cell> movementCells = util.MovementCellsForObject(enemy);
                // Captured before the trial moves below, which change the enemy's entry in
                // ObjectCellDict.
                Cell enemyCell = grid.ObjectCellDict()[enemy];
                List<Cell> fightingMovements = new List<Cell>();
                List<Cell> safestMovements = new List<Cell>();
                
                foreach (Cell cell in movementCells)
                {
                    // The enemy is placed on each candidate cell in turn, so AttackCellsForObject
                    // is measured from that cell. The final PositionLogically below replaces this
                    // trial position.
                    grid.PositionLogically(enemy, cell);
                    List<Cell> enemyAttackCells = util.AttackCellsForObject(enemy);
                    if (enemyAttackCells.Contains(CurrentPlayerCell()))
                    {
                       fightingMovements.Add(cell);
                    }
                    else if (enemyAttackCells.Intersect(playerRanges).Any())
                    {
                        safestMovements.Add(cell);
                    }
                }
                Cell cellToMoveTo = null;
                if (fightingMovements.Count > 0) {
                    // Among cells that can hit the player, the enemy takes the one farthest from
                    // the player and attacks from the edge of its range.
                    cellToMoveTo = util.CellFarthestFrom(grid.ObjectCellDict()[player], fightingMovements);
                }
                else if (safestMovements.Count > 0) {
                    cellToMoveTo = safestMovements[UnityEngine.Random.Range(0, safestMovements.Count)];
                }
                else if (movementCells.Count > 0)
                {
                    Cell playerCell = grid.ObjectCellDict()[player];
                    // Fallback without a useful cell: at distance 2 or less the enemy retreats to
                    // its farthest cell, and at distance 3 or more it closes in.
                    if (util.DistanceBetween(playerCell, enemyCell) <= 2)
                    {
                        Debug.Log("Moving to farthest cell");
                        cellToMoveTo = util.CellFarthestFrom(playerCell, movementCells);
                    }
                    else
                    {
                        Debug.Log("Moving to nearest cell");
                        cellToMoveTo = util.CellNearestTo(playerCell, movementCells);
                    }
                }

                if (cellToMoveTo != null) 
                {
                    // The chosen move is committed to the grid before the next enemy is evaluated.
                    grid.PositionLogically(enemy, cellToMoveTo);
                    AddMoveAnimToQueue(enemy, cellToMoveTo);   
                }
            }
        }
    }

    private Cell CurrentPlayerCell()
    {
        // Null when there is no player. Callers use this as the no-player signal.
        Cell playerCell = null;
        if (player != null)
            playerCell = grid.ObjectCellDict()[player];
        return playerCell;
    }

    //Returns enemies with those that can attack the player moved towards the front - these will not need to move
    private List<CellObject> EnemyList()
    {
        EnemyStats[] enemyStats = (EnemyStats[])FindObjectsOfType(typeof(EnemyStats));
        List<CellObject> retval = new List<CellObject>(enemyStats.Length);

        Cell playerCell = CurrentPlayerCell();
        if (playerCell != null)
        {
            // The first enemy found is always appended, and each later enemy that can hit the
            // player is inserted at the front. Attackers therefore end up ahead of non-attackers.
            // Example, found as B(no), A(yes), C(no), D(yes): [B], [A,B], [A,B,C], [D,A,B,C].
            foreach(var enemy in enemyStats) {
                CellObject enemyObj = (CellObject)enemy.GetComponent(typeof(CellObject));
                if (retval.Count > 0 && util.AttackCellsForObject(enemyObj).Contains(playerCell))
                    retval.Insert(0, enemyObj);
                else
                    retval.Add(enemyObj);
            }
        } else retval = UnsortedEnemyList();
        
        return retval;
    }
    
    private List<CellObject> UnsortedEnemyList()
    {
        // Order follows FindObjectsOfType, and each enemy is identified by its EnemyStats
        // component.
        EnemyStats[] enemyStats = (EnemyStats[])FindObjectsOfType(typeof(EnemyStats));
        List<CellObject> retval = new List<CellObject>(enemyStats.Length);
        foreach(var enemy in enemyStats) {
            retval.Add((CellObject)enemy.GetComponent(typeof(CellObject)));
        }
        return retval;
    }

    private void ProcessPlayerNormalTap(Cell cell) 
    {
        // Tapping the player or an enemy toggles its selection and never moves the player. Other
        // occupied cells fall through to the movement check.
        if (cell.occupant != null) {
            if (cell.occupant.type == ObjectType.Player || cell.occupant.type == ObjectType.Enemy) {
                if (currentHighlightedObject == cell.occupant)
                    currentHighlightedObject = null;
                else
                    currentHighlightedObject = cell.occupant;
                return;
            }
        }

        List<Cell> movementCells = util.MovementCellsForObject(player);
        // Taps outside the movement range are ignored and the turn continues.
        if (movementCells.Contains(cell)) 
        {
            currentHighlightedObject = null;
            MovePlayerToCell(cell);
        }
    }

    private void ProcessPlayerJumpTap(Cell cell) 
    { 
        List<Cell> jumpCells = util.JumpCellsForPlayer(player);
        // Jump ammo is only spent on a valid target. Taps elsewhere leave jump mode active.
        if (jumpCells.Contains(cell)) 
        {
            player.playerStats.jump.current -= 1;
            MovePlayerToCell(cell);
            PrepareNormalMode();
        }
    }

    private void ProcessPlayerMegaAttackTap(Cell cell) 
    { 
        List<Cell> megaAttackCells = util.MegaAttackCellsForPlayer(player);
        // Any tap inside the mega attack range leaves the mode. Ammo is spent and the turn ends
        // only if the cell holds an enemy, so tapping an empty cell in range cancels at no cost.
        if (megaAttackCells.Contains(cell)) 
        {
            if (cell.occupant != null )
            {
                if (cell.occupant.type == ObjectType.Enemy)
                {
                    player.playerStats.megaAttack.current -= 1;
                    var attackAnimation = new MegaAttackAnimation(player, cell.occupant, player.PlayerMegaAttackStyle());
                    animQueue.AddAnimation(attackAnimation);
                    currentTurn = Turn.PlayerAnimation;
                }
            }
            PrepareNormalMode();
        }
    }

    private void MovePlayerToCell(Cell cell) 
    {
        // The logical move comes first, so the attack checks below measure from the destination
        // cell.
        grid.PositionLogically(player, cell);
        AddMoveAnimToQueue(player, cell);
        bool attackAnimationAdded = false;
        
        // If any enemy can hit the destination cell, the player makes no automatic attack this
        // move.
        foreach (CellObject enemy in EnemyList()) {
            var attackCells = util.AttackCellsForObject(enemy);
            if (attackCells.Contains(cell))
            {
                attackAnimationAdded = true;
                break;
            }
        }
        
        if (!attackAnimationAdded) {
            AttackAdjacentCellsForPlayer();
        }

        // A move always ends the player's turn, whether or not attacks were queued.
        currentTurn = Turn.PlayerAnimation;
    }

    private void AttackAdjacentCellsForPlayer() 
    {
        // Every enemy within the player's attack cells is attacked, measured from the player's
        // current logical cell.
        foreach (Cell cell in util.AttackCellsForObject(player)) 
        {
            if (cell.occupant != null)
            {
                if (cell.occupant.type == ObjectType.Enemy)
                {
                    var attackAnimation = new AttackAnimation(player, cell.occupant, player.AttackStyle());
                    animQueue.AddAnimation(attackAnimation);
                }
            }
            
        }
    }

    private void AddMoveAnimToQueue(CellObject cellObject, Cell cell) 
    {
        var moveAnimation = CreateMoveAnim(cellObject, cell);
        animQueue.AddAnimation(moveAnimation);
    }

    private MoveAnimation CreateMoveAnim(CellObject cellObject, Cell cell) 
    {
        return new MoveAnimation(cellObject, cell, movementSpeed);
    }

    public virtual void SomeEnemyKilled(EnemyType enemyType)
    {
        StateManager manager = StateManager.Instance();

        // Scores the kill by type. The remaining enemies are then counted, and the all-clear
        // sequence starts when none are found.
        switch (enemyType)
        {
            case EnemyType.Soldier:
                manager.ScoreSoldier();
                break;
            case EnemyType.Bomber:
                manager.ScoreBomber();
                break;
            case EnemyType.Sniper:
                manager.ScoreSniper();
                break;
            case EnemyType.Heavy:
                manager.ScoreHeavy();
                break;
            case EnemyType.SuperSoldier:
                manager.ScoreSuperSoldier();
                break;
        }
        
        List<CellObject> enemyList = EnemyList();
        Debug.Log(enemyList.Count);
        if (enemyList.Count == 0)
            StartCoroutine(AllEnemiesDestroyed());
    }

    public virtual void PauseGame()
    {
        playState = PlayState.Paused;
        // timeScale 0 stops time-based animation, and the Paused state stops turn logic in Update.
        Time.timeScale = 0;
        ui.ShowPauseMenu();
    }

    public virtual void ResumeGame()
    {
        playState = PlayState.Playing;
        // Restores normal time and lets Update process turns again.
        Time.timeScale = 1;
        ui.HidePauseMenu();
    }

    public virtual void PlayerReachedExit()
    {
        Debug.Log("PlayerReachedExit");
        // Freezes time and leaves Playing, so no further turns run while the stage-complete menu
        // is open.
        Time.timeScale = 0;
        playState = PlayState.ExitReached;
        ui.ShowStageCompleteMenu();
    }

    public virtual void PlayerReachedDataCube()
    {
        Debug.Log("PlayerReachedDataCube");
        StateManager.Instance().ScoreDataCubePicked();
        ScoreManager.ReportAchievement("com.zendatro.assaultVector.cubeCollector");
        // ShowAd still progresses while time is frozen, because it waits with per-frame yields.
        Time.timeScale = 0;
        playState = PlayState.DataCubeReached;
        ui.ShowCubeCollectedMenu();
        StartCoroutine(ShowAd());
    }
    public virtual IEnumerator AllEnemiesDestroyed()
    {
        // Level 20 reports one achievement, and any other level reports a different one with an
        // extra argument of 1.
        if (StateManager.Instance().CurrentLevelNumber() == 20)
            ScoreManager.ReportAchievement("com.zendatro.assaultVector.warlord");
        else
            ScoreManager.ReportAchievement("com.zendatro.assaultVector.merciless", 1);        
        if (StateManager.Instance().CurrentLevelNumber() == Constants.FINAL_LEVEL_NUMBER)
        {
            // On the final level, clearing all enemies counts as collecting the data cube after
            // one second. The early yield break keeps ShowAd from starting a second time, since
            // PlayerReachedDataCube already starts it.
            yield return new WaitForSeconds(1);
            PlayerReachedDataCube();
            yield break;
        }
        else
        {
            Debug.Log("AllEnemiesDestroyed");
            playState = PlayState.AllEnemiesDestroyed;
            StateManager.Instance().ScoreAllEnemiesCleared();
            // Shows the upgrades menu with the player's current jump and mega attack ranges next
            // to their caps.
            StartCoroutine(ui.ShowUpgradesMenu(	player.playerStats.jump.range, 
                                                Constants.MAX_JUMP_RANGE, 
                                                player.playerStats.megaAttack.range, 
                                                Constants.MAX_CANNON_RANGE));
        }

        StartCoroutine(ShowAd());
    }

    public virtual void PlayerDied()
    {
        Debug.Log("Player Died");
        // Leaving Playing stops the turn loop. Time keeps running for the menu coroutine.
        playState = PlayState.PlayerDead;
        StartCoroutine(ui.ShowPlayerKilledMenu());
        StartCoroutine(ShowAd());
    }

    public virtual void ExitCurrentGame()
    {
        StateManager.Instance().ResetGameData();
        // timeScale is reset before leaving, because pause and end states set it to 0 and the
        // value persists across scene loads.
        Time.timeScale = 1;
        Application.LoadLevel("Main");
    }

    public virtual void RestartGameFromBeginning()
    {
        StateManager.Instance().ResetGameData();
        Time.timeScale = 1;
        // The sector number in the loading text is read after the reset.
        FakeLoader.LoadStageWithText(string.Format("Entering Sector {0}...", StateManager.Instance().CurrentLevelNumber())); 
        
    }

    public virtual void LoadNextStage()
    {
        // Stats are handed to StateManager before loading. The sector number is read after
        // PrepareForNextLevel and ScoreStageCleared have run.
        StateManager.Instance().PrepareForNextLevel(player.playerStats);
        StateManager.Instance().ScoreStageCleared();
        Time.timeScale = 1;
        FakeLoader.LoadStageWithText(string.Format("Entering Sector {0}...", StateManager.Instance().CurrentLevelNumber())); 
        
    }

    public virtual void RepairShip()
    {
        // Refills health to the current maximum.
        player.playerStats.health.current = player.playerStats.health.max;
    }

    public virtual void IncreaseArmor()
    {
        // Raises both values, so damage already taken is kept. Example: 3/5 becomes 4/6.
        player.playerStats.health.max++;
        player.playerStats.health.current++;
    }

    public virtual void IncreaseJumpRange()
    {
        // Adds one per call up to the cap. At MAX_JUMP_RANGE the call does nothing.
        if (player.playerStats.jump.range < Constants.MAX_JUMP_RANGE)
            player.playerStats.jump.range++;
    }

    public virtual void IncreaseMegaAttackRange()
    {
        // Same capped increment for mega attack range, limited by MAX_CANNON_RANGE.
        if (player.playerStats.megaAttack.range < Constants.MAX_CANNON_RANGE)
            player.playerStats.megaAttack.range++;
    }

    public virtual void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background saves player stats to file. Returning to the foreground
        // re-authenticates if the local user is signed out.
        if (pauseStatus && player != null)
        {
            StateManager.Instance().StorePlayerState(player.playerStats);
            StateManager.Instance().SaveToFile();
        }
        else if (!pauseStatus)
        {
            if (!Social.localUser.authenticated)
                ScoreManager.AuthenticateWithServer();
        }
    }

    public virtual IEnumerator ShowAd()
    {
        // Wait until the SDK is initialized and ready to show ads.
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return null;
        }

        Advertisement.Show();
    }
}
