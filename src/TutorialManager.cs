using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game manager class for tutorial mode
/// </summary> 
[Serializable]
public class TutorialManager : Manager
{
  /// <summary>
  /// Current tutorial mode
  /// </summary> 
  [NonSerialized]
  public static TutorialMode mode = TutorialMode.Movement;
  
  #region Private variables
  /// <summary>
  /// UI Manager instance
  /// </summary>
  private TutorialUI ui;
  
  /// <summary>
  /// Grid Manager instance
  /// </summary>
  private GridManager grid;
    
  /// <summary>
  /// Cell Utility instance
  /// </summary>
  private CellUtil util = new CellUtil();
  
  /// <summary>
  /// Flag that indicates if it's currently the player or enemy's turn to play
  /// </summary>
  private Turn currentTurn = Turn.Player;
  
  /// <summary>
  /// Animation queue object instance
  /// </summary>
  private AnimationQueue animQueue;
  
  /// <summary>
  /// CellObject instance of player
  /// </summary>
  private CellObject player;
  #endregion
  
  #region Serializable fields
  /// <summary>
  /// Flag to indicate whether the player is in Normal tap mode or Jump tap mode or Mega Attack tap mode
  /// </summary>
  public PlayerMode playerMode;
  
  /// <summary>
  /// Player prefab instance
  /// </summary>
  public GameObject playerPrefab;
  
  /// <summary>
  /// Obstacle prefab instance
  /// </summary>
  public GameObject[] obstaclePrefabs;
  
  /// <summary>
  /// Exit prefab instance
  /// </summary>
  public GameObject exitPrefab;
  
  /// <summary>
  /// Enemy Soldier prefab instance
  /// </summary>
  public GameObject enemySoldierPrefab;
  
  /// <summary>
  /// Enemy Bomber prefab instance
  /// </summary>
  public GameObject enemyBomberPrefab;
  
  /// <summary>
  /// Enemy Sniper prefab instance
  /// </summary>
  public GameObject enemySniperPrefab;
  
  /// <summary>
  /// Animation movement speed for all CellObjects
  /// </summary>
  public float movementSpeed = 1f;
  #endregion
  
  #region Non-serializable fields
  /// <summary>
  /// Default play mode
  /// </summary>
  PlayState playState = PlayState.Playing;
  
  /// <summary>
  /// Cell object currently selected by the player
  /// </summary>
  CellObject currentHighlightedObject;
  #endregion 

  #region Method defintions
  /// <summary>
  /// Unity default Awake method
  /// </summary>
  public override void Awake()
  {
    // We cannot proceed if the Manager script object is not tagged with 'Manager' tag.
    if (!gameObject.CompareTag(Constants.MANAGER_TAG))
    {
      Debug.LogError("Manager object must have the Manager tag!");
    }
  }
  
  /// <summary>
  /// Unity default Start method
  /// 
  /// Find UI manager reference
  /// Initialize Cell neighbour mapping dictionary
  /// Find AnimationQueue reference
  /// 
  /// Generate grid
  /// Generate and position player in the grid
  /// Prepare level for tutorial
  /// </summary>
  public override void Start()
  {
    // Find and save our user interface and attached script objects
    ui = (TutorialUI)FindObjectOfType(typeof(TutorialUI));
    
    // Initialize cell neighbour mapping dictionary
    util.Initialize();
    
    // Get grid manager instance
    grid = (GridManager)FindObjectOfType(typeof(GridManager));

    // Get animation queue instance
    animQueue = (AnimationQueue)GetComponent(typeof(AnimationQueue));
    
    // The grid must exist before the player is placed, because player placement picks a cell from
    // it.
    GenerateGrid();
    // The player has to be created before the ammo labels are filled and before the level is
    // prepared, since both read the player or its cell.
    player = GenerateAndPositionPlayer();
    
    ui.UpdateJumpAmmoLabel(player.playerStats.jump.current, player.playerStats.jump.max);
    ui.UpdateMegaAttackAmmoLabel(
      player.playerStats.megaAttack.current,
      player.playerStats.megaAttack.max
    );
    
    // Starts every loaded stage in Normal tap mode, whatever mode the previous scene ended in.
    PrepareNormalMode();
    
    // Runs last because each stage places objects relative to the player's cell.
    PrepareLevelForTutorial();    
  }
  
  /// <summary>
  /// Prepares the tutorial level based on the selected tutorial mode
  /// </summary>
  void PrepareLevelForTutorial()
  {
    // mode is static, so it keeps its value across Application.LoadLevel reloads; reloading the
    // same scene is how the tutorial moves from one stage to the next.
    switch (mode)
    {
    case TutorialMode.Movement:
      ShowAlert(
        "Welcome to Assault Vector Tutorial\n\nBasic Movement:\nTap any tile adjacent to your ship to move to that position.\n\nHead to the exit. (The green block)",
        "Understood!"
      );
      
      // Only the Movement, HyperJump and Enemy stages place an exit, and PlayerReachedExit
      // advances only from those three.
      GenerateAndPlaceExit(4);
      
      break;
    case TutorialMode.HyperJump:
      ShowAlert(
        "Use Hyper Jump to jump over obstacles & enemies.\n\n\n" +
        "Tap the Hyper Jump button & select a tile to jump to that position.",
        "OK!"
      );
      
      // Fills every adjacent cell with an obstacle, so normal movement is blocked and the player
      // has to use Hyper Jump.
      SurroundPlayerWithObstacles();
      
      GenerateAndPlaceExit(4);
      
      break;
    case TutorialMode.Enemy:
      ShowAlert(
        "\n\nPerforming any action takes 1 turn. The enemy will move after your turn.\n\n" +
        "Head to the exit.",
        "OK!"
      );
      
      // The enemy is placed before the exit, so the exit's random cell is chosen without regard to
      // the enemy's.
      GenerateAndPositionEnemySoldier(7);
      GenerateAndPlaceExit(4);
      
      break;
    case TutorialMode.Inspection:
      ShowAlert(
        "\n\nAfter moving,\n" +
        "Your ship will attack any enemy on adjacent tiles.\n\n" +
        "However, the enemy ship will attack first if you enter its attack range.\n\n",
        "OK!",
        1
      );
      
      // There is no exit here; this stage ends only through AllEnemiesDestroyed.
      GenerateAndPositionEnemySoldier(7);
      
      break;
    case TutorialMode.NeutronCannon:
      ShowAlert(
        "\n\nYou can use the Neutron Cannon to attack an enemy without moving.",
        "OK!",
        1
      );
      
      // The obstacles go down before the enemy, so the only way to reach it is the Neutron Cannon.
      SurroundPlayerWithObstacles();
      // Radius 2 puts the enemy close enough to the walled-in player for the cannon stage.
      GenerateAndPositionEnemySoldier(2);
      
      break;
    case TutorialMode.Complete:
      ShowAlert(
        "\n\nTo clear a level, you must reach the exit or destroy all enemies.",
        "I am ready!"
      );
      
      break;
    }
  }
  
  /// <summary>
  /// GameManager method callback responds to ShowAlert method's 'dismissText' button click event
  /// </summary>
  public override void AlertDismissed(int tag)
  {
    // Tag 1 marks the first alert of a two-part stage, and dismissing it opens the second part.
    // The second alert uses the default tag -1, so dismissing it opens nothing further.
    switch (mode)
    {
    case TutorialMode.Complete:
      // Dismissing the final alert leaves the tutorial for the Main scene.
      Application.LoadLevel("Main");
      break;
    case TutorialMode.Inspection:
      if (tag == 1)
      {
        ShowAlert(
          "Remember, the enemy can attack only if you move into its range." +
          "\n\nDestroy the enemy to proceed.\n" +
          "Hint: Tap on an enemy ship to view its attack range.",
          "OK!"
        );
      }
      break;
    case TutorialMode.NeutronCannon:
      if (tag == 1)
      {
        ShowAlert(
          "Tap the Neutron Cannon button & select an enemy to attack.\n\n" +
          "Destroy the enemy to proceed.",
          "Understood!"
        );
      }
      break;
    }
  }
  
  /// <summary>
  /// Generates and places the exit cell object at the randomly selcted 'n'th cell which is not 
  /// directly adject to the player's current position
  /// </summary>
  /// <param name="radius">
  /// Cell distance between the player & the exit cell
  /// </param>
  void GenerateAndPlaceExit(int radius)
  {
    // The exit is instantiated before its cell is chosen. If the cell list is empty, the indexing
    // below throws after the object already exists.
    CellObject exit = (CellObject)Instantiate(exitPrefab).GetComponent(typeof(CellObject));
    Cell playerCell = grid.ObjectCellDict()[player];
    List<Cell> cells = util.NeighbourCells(
      playerCell.r,
      playerCell.q,
      radius,
      radius - 1
    );
    // Random.Range with ints excludes the upper bound. With an empty list it returns 0, and
    // cells[0] then throws.
    Cell cell = cells[UnityEngine.Random.Range(0, cells.Count)];
    PositionLogicallyAndPhysically(exit, cell);
  }
  
  /// <summary>
  /// Surround player with 6 random obstacle cell objects placed directly adjacent
  /// to the player's current position
  /// </summary>
  void SurroundPlayerWithObstacles()
  {
    // This needs the player to be positioned already; the dictionary indexer throws if the player
    // has no cell.
    Cell playerCell = grid.ObjectCellDict()[player];
    List<Cell> cells = util.NeighbourCells(playerCell.r, playerCell.q, 1, 0);
    foreach (Cell cell in cells)
    {
      GameObject obstaclePrefab = 
        obstaclePrefabs[UnityEngine.Random.Range(0, obstaclePrefabs.Length)];
      CellObject obstacleCellObject =
        (CellObject)Instantiate(obstaclePrefab).GetComponent(typeof(CellObject));
      // Passing true hides the cell's floor mesh and puts the obstacle at the cell's own height
      // instead of the occupant height.
      PositionLogicallyAndPhysically(obstacleCellObject, cell, true);
    }
  }
  
  /// <summary>
  /// Creates the level grid
  /// </summary>
  void GenerateGrid()
  {
    grid.CreateGrid();
  }
  
  /// <summary>
  /// Generates the player cell object and places it at a random cell in the grid
  /// </summary>
  CellObject GenerateAndPositionPlayer()
  {
    CellObject playerObject = (CellObject)Instantiate(playerPrefab).GetComponent(typeof(CellObject));
    // The player starts next to the cell with the largest q and the smallest r for that q.
    int q = grid.MaxQ();
    int r = grid.MinRForQ(q);
    List<Cell> cells = util.NeighbourCells(r, q, 1, 0);
    // The start cell is chosen at random among that cell's immediate neighbours.
    Cell cell = cells[UnityEngine.Random.Range(0, cells.Count)];
    PositionLogicallyAndPhysically(playerObject, cell);
    return playerObject;
  }
  
  /// <summary>
  /// Generates the enemy soldier cell object and places it at a random cell
  /// not adjacent to the player's current position in the grid
  /// </summary>
  void GenerateAndPositionEnemySoldier(int radius)
  {
    CellObject enemy =
      (CellObject)Instantiate(enemySoldierPrefab).GetComponent(typeof(CellObject));
    // Like the exit, the enemy is placed relative to the player's current cell, so the player must
    // already be on the grid.
    Cell playerCell = grid.ObjectCellDict()[player];
    List<Cell> cells = util.NeighbourCells(
      playerCell.r,
      playerCell.q,
      radius,
      radius - 1
    );
    Cell cell = cells[UnityEngine.Random.Range(0, cells.Count)];
    PositionLogicallyAndPhysically(enemy, cell);
  }
  
  /// <summary>
  /// Logically & physically places an existing cell object at a particular cell
  /// </summary>
  void PositionLogicallyAndPhysically(CellObject cellObject, Cell cell)
  {
    // The logical grid position is set first. The transform is then copied from the cell, and only
    // the height is replaced.
    grid.PositionLogically(cellObject, cell);
    cellObject.transform.position = cell.transform.position;
    // Every occupant sits at the animation queue's shared height, so the animations and the placed
    // objects line up.
    Vector3 pos = cellObject.transform.position;
    pos.y = animQueue.cellOccupantYPos;
    cellObject.transform.position = pos;
  }
  
  /// <summary>
  /// Hides the base cell mesh below the cell object's current base cell if requested
  /// and logically & physically places an existing cell object at a particular cell
  /// </summary>
  void PositionLogicallyAndPhysically(CellObject cellObject, Cell cell, bool hideCell)
  {
    PositionLogicallyAndPhysically(cellObject, cell);
    if (hideCell)
    {
      // This undoes the occupant-height offset set by the call above, leaving the object at the
      // cell's own height.
      cellObject.transform.position = cell.transform.position;
      cell.model.GetComponent<Renderer> ().enabled = false;
    }
  }
  
  /// <summary>
  /// Main update loop of the game manager
  /// 
  /// Update the label texts to reflect player's current health/jump/megaattack levels
  /// Check if it's the player's turn to play
  ///   Check if the player can play 
  ///     Process player inputs 
  ///   else 
  ///     Forfeit player's current turn
  /// else if the animation queue is currently playing
  ///   Animate queue and clear 
  /// else if it's the enemies' turn to play
  ///   Process AI 
  /// else if the animation queue is currently playing AI things
  ///   Animate queue and clear
  /// </summary>
  public override void Update()
  {
    // Display the Player state
    if (playState == PlayState.Playing)
    {
      // Once the player object is gone, only health is shown, as 0 of 0; the ammo labels keep
      // their last values.
      if (player != null)
      {
        PlayerStats playerStats = player.playerStats;
        ui.UpdateHealthLabel(playerStats.health.current, playerStats.health.max);
        ui.UpdateJumpAmmoLabel(playerStats.jump.current, playerStats.jump.max);
        ui.UpdateMegaAttackAmmoLabel(
          playerStats.megaAttack.current,
          playerStats.megaAttack.max
        );
      }
      else
      {
        ui.UpdateHealthLabel(0, 0);
      }
      
      if (currentTurn == Turn.Player)
      {
        // When no move, jump or cannon shot is possible, the turn passes to the AI at once, so
        // play cannot stall.
        if (CanPlayerPerformAnyAction())
        {
          ProcessInput();
        }
        else
        {
          //End the player's turn if there are no possible moves available
          Debug.Log("No valid moves available for player. Handing over the turn to AI.");
          currentTurn = Turn.AI;
        }
      }
      else if (currentTurn == Turn.PlayerAnimation)
      {
        // Both animation turns run the same queue. Which turn comes next is decided in
        // AnimationComplete.
        animQueue.AnimateWithDelegate (gameObject);
      }
      else if (currentTurn == Turn.AI)
      {
        // ProcessAI queues all enemy actions in one frame and then switches to AIAnimation, so it
        // runs once per AI turn.
        ProcessAI ();
      }
      else if (currentTurn == Turn.AIAnimation)
      {
        animQueue.AnimateWithDelegate (gameObject);
      }
    }
  }
  
  /// <summary>
  /// Returns true if the player can make a valid move
  /// </summary>
  public override bool CanPlayerPerformAnyAction()
  {
    // A missing player counts as unable to act, which hands the turn to the AI.
    bool canPerformAction = false;
    if (player != null)
    {
      List<Cell> movementCells =  util.MovementCellsForObject(player);
      List<Cell> jumpCells = util.JumpCellsForPlayer(player);
      List<Cell> megaAttackCells =  util.MegaAttackCellsForPlayer(player);
      bool hasJumpAbility = player.playerStats.jump.current > 0;
      bool hasMegaAttackAbility = player.playerStats.megaAttack.current > 0;

      bool possibleMovement = movementCells.Count > 0;
      // Jump cells count only while jump ammo remains.
      bool possibleJump = hasJumpAbility ? jumpCells.Count > 0 : false;
      
      bool possibleMegaAttack = false;
      // Cannon cells count only if at least one of them holds an enemy; empty targets do not count
      // as a possible action.
      foreach (Cell cell in megaAttackCells)
      {
        if (cell.occupant != null && cell.occupant.type == ObjectType.Enemy)
        {
          possibleMegaAttack = true;
          break;
        }
      }
      possibleMegaAttack = hasMegaAttackAbility ? possibleMegaAttack : false;
      
      canPerformAction = possibleMovement || possibleJump || possibleMegaAttack;
    }
    return canPerformAction;
  }
  
  /// <summary>
  /// Main LateUpdate loop of the game manager
  /// 
  /// if playerMode is Normal
  ///   deselect all cells
  ///   
  ///   if a cell object is currently highlighted
  ///     if it is an enemy, then highlight enemy's attack cells and soliton ray
  ///     else if it is a friendly, then highlight player's movement cells
  ///   
  ///   Display current cell of the player with a different color to indicate the 
  ///   player's current position
  ///   
  ///   Highlight all enemy cells which are not part of movement/attack cells
  ///   if current turn is of the player
  ///   
  /// else if playerMode is Jump
  ///   currentHighlightedObject = nil
  ///   deselect all cells
  ///   highlight cells under player's jump range
  /// else if playerMode is MegaAttack
  ///   currentHighlightedObject = nil
  ///   deselect all cells
  ///   highlight cells under player's megaattack range
  /// </summary>
  public override void LateUpdate()
  {
    if (playerMode == PlayerMode.Normal)
    {
      // Every frame the highlights are cleared and rebuilt from the current state, so no stale
      // highlight survives a mode change.
      grid.DeselectAllCells();
      
      if (currentHighlightedObject != null)
      {
        if (currentHighlightedObject.type == ObjectType.Enemy)
        {
          grid.HighlightCellsForAttack(util.AttackCellsForObject(currentHighlightedObject));
          // The dictionary indexer throws if the highlighted enemy no longer has a cell.
          grid.HighlightEnemyDueToPlayerSelection(grid.ObjectCellDict()[currentHighlightedObject]);
        }
        else if (currentHighlightedObject == player) //as in friendly
        {
          grid.HighlightCellsForMovement(util.MovementCellsForObject(player));
        }
      }
      
      // The player's own cell is highlighted after the movement or attack highlights, so it is
      // drawn over them.
      Cell playerCell = CurrentPlayerCell();
      if (playerCell != null)
      {
        playerCell.HighlightForPlayer();
      }
      
      if (currentTurn == Turn.Player)
      {
        // Enemy base cells are highlighted only during the player's turn.
        HighlightEnemyCells();
      }
    }
    else if (playerMode == PlayerMode.Jump)
    {
      // Entering Jump or cannon mode drops any inspected selection.
      currentHighlightedObject = null;
      grid.DeselectAllCells();
      // Jump targets reuse the movement highlight style.
      grid.HighlightCellsForMovement(util.JumpCellsForPlayer(player));
    }
    else if (playerMode == PlayerMode.MegaAttack)
    {
      currentHighlightedObject = null;
      grid.DeselectAllCells();
      grid.HighlightCellsForAttack(util.MegaAttackCellsForPlayer(player));
    }
  }
  
  /// <summary>
  /// Loops through all enemies in the level and highlights their base color cell
  /// </summary>
  void HighlightEnemyCells()
  {
    foreach (CellObject cellObject in UnsortedEnemyList())
    {
      Cell cell = grid.ObjectCellDict()[cellObject];
      cell.HighlightForEnemy();
    }
  }

  /// <summary>
  /// Callback method invoked by the animation queue
  /// 
  /// if the current turn is the player's
  ///   change current turn to AI
  /// if the current turn is AI's
  ///   change current turn to player's
  ///   prepare normal tap mode for player
  /// </summary>
  public override void AnimationComplete()
  {
    if (currentTurn == Turn.PlayerAnimation)
    {
      // After the player's animations finish, the AI moves. After the AI's animations finish,
      // control returns to the player in Normal mode.
      currentTurn = Turn.AI;
    }
    else if (currentTurn == Turn.AIAnimation)
    {
      currentTurn = Turn.Player;
      PrepareNormalMode();
    }
  }
  
  /// <summary>
  /// Returns true if the game supports player's Jump ability for the current level
  /// </summary>
  /// <returns> Always returns true because player can always jump </returns>
  public override bool CanPlayerJump()
  {
    return true;
  }
  
  /// <summary>
  /// Sets player mode to Jump when the player has taps the Jump button & has sufficient ammo
  /// </summary>  
  public override void PrepareJumpMode()
  {
    // Without jump ammo the call is ignored and the mode stays as it was.
    if (player != null && player.playerStats.jump.current > 0)
    {
      playerMode = PlayerMode.Jump;
    }
  }
  
  /// <summary>
  /// Sets player mode back to Normal when after the player has finished jumping
  /// </summary>
  public override void PrepareNormalMode()
  {
    playerMode = PlayerMode.Normal;
  }
  
  /// <summary>
  /// Sets player mode to Mega Attack when the player has taps the MegaAttack button 
  /// & has sufficient ammo
  /// </summary>
  public override void PrepareMegaAttackMode()
  {
    // Without cannon ammo the call is ignored.
    if (player != null && player.playerStats.megaAttack.current > 0)
    {
      playerMode = PlayerMode.MegaAttack;
    }
  }
  
  /// <summary>
  /// Checks if the player's input was registered and processes it accordingly
  /// 
  /// switch(playerMode)
  ///   if normal mode tap
  ///     show normal tap ui
  ///   if jump mode tap
  ///     show jump tap ui
  ///   if megaattack mode tap
  ///     show megaattack tap ui
  /// if player has tapped on a cell object
  ///   cast a ray at the screen & check if the ray has hit a cell object
  ///   if on normal mode
  ///     process player normal tap
  ///   if on jump mode
  ///     process player jump mode
  ///   if on megaattack mode
  ///     process player megaattack mode
  /// </summary>
  public override void ProcessInput()
  {
    // This is only called on the player's turn after CanPlayerPerformAnyAction, which has already
    // checked that player is non-null.
    PlayerStats playerStats = player.playerStats;
    switch (playerMode)
    {
    case PlayerMode.Normal:
      ui.ShowNormalState(
        playerStats.jump.current,
        playerStats.megaAttack.current
      );
      break;
    case PlayerMode.Jump:
      ui.ShowJumpState(
        playerStats.megaAttack.current
      );
      break;
    case PlayerMode.MegaAttack:
      ui.ShowMegaAttackState(
        playerStats.jump.current
      );
      break;
    }
    
    // Check if user tapped on the screen
    if (Input.GetMouseButtonDown(0))
    {
      // Create a ray from user's tap point
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit = new RaycastHit();
      
      // If the ray hits a collider proceed
      if (Physics.Raycast(ray, out hit, 100))
      {
        Debug.DrawLine(ray.origin, hit.point);
        // This expects the hit collider to belong to a child of a Cell. A collider without a
        // parent would throw here.
        Cell cell = (Cell)hit.transform.parent.GetComponent(typeof(Cell));
        if (playerMode == PlayerMode.Normal)
        {
          ProcessPlayerNormalTap(cell);
        }
        else if (playerMode == PlayerMode.Jump)
        {
          ProcessPlayerJumpTap(cell); 
        }
        else if (playerMode == PlayerMode.MegaAttack)
        {
          ProcessPlayerMegaAttackTap(cell); 
        }
      }
    }
  }
  
  /// <summary>
  /// Process the AI's entire pass 1 & pass 2 actions
  /// 
  /// Show AI state UI
  /// Use current enemy list & reference to process AI data
  /// 
  /// Pass1 computes enemy ships which already have the player in their attack range
  /// Pass2 computes enemy ships which have yet to enter the player's attack range
  /// 
  /// Once both passes are complete, let the game manager know about processing AI 
  /// by changine current turn to AIAnimation
  /// The game manager will then loop into processing the animation queue which was 
  /// generated from AI passes 1 & 2
  /// 
  /// The game manager will once again switch the turns to player
  /// </summary>
  void ProcessAI()
  {
    ui.ShowAIState();
    // Enemies that can already hit the player come first, so their attacks are queued before
    // anyone moves.
    List<CellObject> enemyList = EnemyList ();
    enemyList = AIPass1 (enemyList);
    // Only enemies that did not attack in the first pass get to move.
    AIPass2 (enemyList);
    currentTurn = Turn.AIAnimation;
  }
  
  /// <summary>
  /// Process enemy list by checking if any enemy can already attack the player
  /// If so, the enemy attacks the the player and is removed from the list
  /// else, the enemy is added into a new list which gets passed to Pass2
  /// </summary>
  /// <return>
  /// A new list of enemies who are not currently in player's attack range
  /// </return>
  List<CellObject> AIPass1(List<CellObject> enemyList)
  {
    List<CellObject> newList = new List<CellObject>();
    foreach (CellObject enemy in enemyList)
    {      
      // An enemy that attacks in this pass does not move this turn.
      if (util.AttackCellsForObject(enemy).Contains(CurrentPlayerCell()))
      {
        AttackAnimation anim = new AttackAnimation(enemy, player, enemy.AttackStyle());
        animQueue.AddAnimation(anim);
      }
      else
      {
        newList.Add(enemy);
      }
    }
    return newList;
  }
  
  /// <summary>
  /// Process enemy list by perfoming movements for the given enemy objects
  /// 
  /// For each enemy in the list,
  ///   Use an aggresive algorithm to determine
  ///   
  ///   if a cell can be found from which a player can be attacked without being
  ///   attacked back.
  ///   choose such a cell
  ///   
  ///   if such a cell cannot be found
  ///   if a cell can be found from which a player can be attacked
  ///   choose such a cell
  ///   
  ///   if neither of the cell conditions is satisfied
  ///   move the enemy as near as possible to the player
  ///   
  /// Move the enemy to the chosen cell if that cell is a valid one
  /// </summary>
  void AIPass2(List<CellObject> enemyList)
  {
    // With no player, no enemy moves.
    List<Cell> playerMovementCells = null;
    if (player != null)
    {
      // The player's move options are computed once, before any enemy is test-moved.
      playerMovementCells = util.MovementCellsForObject(player);
      foreach (CellObject enemy in enemyList)
      {
        List<Cell> enemyMovementCells = util.MovementCellsForObject(enemy);
        
        //List of cells which have player in enemy's attack range after moving
        List<Cell> safeCellsToAttackPlayerFrom = new List<Cell>();
        List<Cell> attackableCellsToAttackPlayerFrom = new List<Cell>();
        
        foreach (Cell cell in enemyMovementCells)
        {
          // The enemy is moved logically to each candidate cell in turn, to measure its attack
          // range from that cell. Its real destination is set again below.
          grid.PositionLogically(enemy, cell);
          List<Cell> enemyAttackCells = util.AttackCellsForObject(enemy);
          // The first list collects cells from which the enemy's attack range covers the player's
          // current cell.
          if (enemyAttackCells.Contains(CurrentPlayerCell()))
          {
            safeCellsToAttackPlayerFrom.Add(cell);
          }
          else if (enemyAttackCells.Intersect(playerMovementCells).Any())
          {
            attackableCellsToAttackPlayerFrom.Add(cell);
          }
        }
        
        Cell cellToMove = null;
        if (safeCellsToAttackPlayerFrom.Count > 0)
        {
          // Among the cells that already reach the player, the enemy picks the one farthest from
          // the player.
          cellToMove = util.CellFarthestFrom(grid.ObjectCellDict()[player], safeCellsToAttackPlayerFrom);
        }
        else if (attackableCellsToAttackPlayerFrom.Count > 0)
        {
          cellToMove = attackableCellsToAttackPlayerFrom[
            UnityEngine.Random.Range(0, attackableCellsToAttackPlayerFrom.Count)
          ];
        }
        else if (enemyMovementCells.Count > 0)
        {
          // If neither kind of cell exists, the enemy closes in by taking the movable cell nearest
          // the player.
          cellToMove = util.CellNearestTo(grid.ObjectCellDict()[player], enemyMovementCells);
        }
        
        if (cellToMove != null)
        {
          // This sets the enemy's final logical position before its move animation is queued.
          grid.PositionLogically(enemy, cellToMove);
          AddMoveAnimToQueue(enemy, cellToMove);
        }
      }
    }
  }
  
  /// <summary>
  /// Returns the current Cell object of the CellObject (player or enemy) which occupies it
  /// </summary>
  /// <return>
  /// The Cell object of the CellObject which occupies it
  /// </return>
  Cell CurrentPlayerCell()
  {
    Cell cell = null;
    if (player != null)
    {
      // The dictionary indexer throws if the player has no cell entry.
      cell = grid.ObjectCellDict()[player];
    }
    return cell;
  }
  
  /// <summary>
  /// Returns a list of enemies present in the grid, with enemies that can attack the player placed first
  /// </summary>
  /// <return>
  /// The enemy list with enemies able to attack the player at the front
  /// </return>
  List<CellObject> EnemyList()
  {
    EnemyStats[] enemies = (EnemyStats[]) FindObjectsOfType(typeof(EnemyStats));
    List<CellObject> enemyList = new List<CellObject>(enemies.Length);
    
    Cell playerCell = CurrentPlayerCell();
    if (playerCell != null)
    {
      foreach (EnemyStats enemyComponent in enemies)
      {
        CellObject enemy = (CellObject)enemyComponent.GetComponent(typeof(CellObject));
        
        //Move enemies who can attack at the current turn to front of the list
        if (enemyList.Count > 0 && util.AttackCellsForObject(enemy).Contains(playerCell))
        {
          enemyList.Insert(0, enemy);
        }
        else
        {
          enemyList.Add(enemy);
        }
      }
    }
    else
    {
      // With no player cell there is nothing to sort against, so scene order is kept.
      enemyList = UnsortedEnemyList();
    }
    return enemyList;
  }
  
  /// <summary>
  /// Returns an unordered list of enemies present in the grid
  /// </summary>
  List<CellObject> UnsortedEnemyList()
  {
    EnemyStats[] enemies = (EnemyStats[]) FindObjectsOfType(typeof(EnemyStats));
    List<CellObject> enemyList = new List<CellObject>(enemies.Length);
    foreach (EnemyStats enemyComponent in enemies)
    {
      CellObject enemy = (CellObject)enemyComponent.GetComponent(typeof(CellObject));
      enemyList.Add(enemy);
    }
    return enemyList;
  }
  
  /// <summary>
  /// Process player's normal tap action
  /// 
  /// if player has tapper on a cell object
  /// 
  /// if object is player or enemy
  ///   if last selected object is same as current object, de-select current object
  ///   else
  ///     select current object and hightlight attack cells (if enemy) or 
  ///     movement cells (if friendly/player)
  ///     
  /// otherwise, if that cell is under player's movemet range
  /// move player's cell object there
  /// </summary>
  /// <param name="cell">
  /// The cell object on which player has tapped
  /// </param>
  void ProcessPlayerNormalTap(Cell cell)
  {
    if (cell.occupant != null)
    {
      if (cell.occupant.type == ObjectType.Player || cell.occupant.type == ObjectType.Enemy)
      {
        // Tapping the same unit twice deselects it. Tapping a player or enemy never moves the
        // player.
        if (currentHighlightedObject == cell.occupant)
        {
          currentHighlightedObject = null;
        }
        else
        {
          currentHighlightedObject = cell.occupant;
        }
        return;
      }
    }
    // An empty cell outside movement range is ignored, and the turn is not spent.
    if (util.MovementCellsForObject(player).Contains(cell))
    {
      currentHighlightedObject = null;
      MovePlayerToCell(cell);
    }
  }
  
  /// <summary>
  /// Process player's jump tap action
  /// 
  /// if player has tapped on a cell on which the the player can jump
  /// decrement player's jump ammo
  /// move player to that cell logically and physically
  /// reset player mode back to MouseTapModeDefault
  /// </summary>
  /// <param name="cell">
  /// The cell object on which player has tapped
  /// </param>  
  void ProcessPlayerJumpTap(Cell cell)
  {
    if (util.JumpCellsForPlayer(player).Contains(cell))
    {
      // Ammo is spent only when the tapped cell is a valid jump target.
      player.playerStats.jump.current--;
      MovePlayerToCell(cell);
      PrepareNormalMode();
    }
  }
  
  /// <summary>
  /// Process player's megaattack tap action
  /// 
  /// if player has tapped on a cell from where he can perform an megaattack
  /// show megaattack fx at enemy's position
  /// decrement player's mega attack ammo
  /// set current turn to PlayerAnimation
  /// reset player mode back to MouseTapModeDefault
  /// </summary>
  /// <param name="cell">
  /// The cell object on which player has tapped
  /// </param>
  void ProcessPlayerMegaAttackTap(Cell cell)
  {
    if (util.MegaAttackCellsForPlayer(player).Contains(cell))
    {
      if (cell.occupant != null && cell.occupant.type == ObjectType.Enemy)
      {
        // Ammo is spent and the turn ends only when an enemy is hit.
        player.playerStats.megaAttack.current--;
        MegaAttackAnimation anim = new MegaAttackAnimation(player, cell.occupant, player.PlayerMegaAttackStyle());
        animQueue.AddAnimation(anim);
        currentTurn = Turn.PlayerAnimation;
      }
      // A valid cannon cell without an enemy returns the player to Normal mode without using the
      // turn.
      PrepareNormalMode();
    }
  }
  
  /// <summary>
  /// Self explanatory
  /// </summary>
  void MovePlayerToCell(Cell cell)
  {
    // The player is positioned logically before the enemy scan, because the scan checks the new
    // cell.
    grid.PositionLogically(player, cell);
    AddMoveAnimToQueue(player, cell);
    
    //Attack adjacent enemies only if no enemy can attack the player at the new cell.
    bool canEnemyAttackPlayer = false;
    foreach (CellObject enemy in EnemyList())
    {
      if (util.AttackCellsForObject(enemy).Contains(cell))
      {
        canEnemyAttackPlayer = true;
        break;
      }
    }
    
    // The player's automatic attack is skipped if any enemy's attack range covers the destination
    // cell.
    if (!canEnemyAttackPlayer)
    {
      AttackAdjacentCellsForPlayer();
    }
    
    // Moving always ends the player's turn, whether or not an attack was queued.
    currentTurn = Turn.PlayerAnimation;
  }
  
  /// <summary>
  /// Self explanatory
  /// </summary>
  void AttackAdjacentCellsForPlayer()
  {
    List<Cell> attackCells = util.AttackCellsForObject(player);
    foreach(Cell cell in attackCells)
    {
      if (cell.occupant != null && cell.occupant.type == ObjectType.Enemy)
      {
        AttackAnimation anim = new AttackAnimation(player, cell.occupant, player.AttackStyle());
        animQueue.AddAnimation(anim);
      }
    }
  }
  
  /// <summary>
  /// Self explanatory
  /// </summary>
  void AddMoveAnimToQueue(CellObject cellObject, Cell cell)
  {
    MoveAnimation anim = CreateMoveAnim(cellObject, cell);
    animQueue.AddAnimation(anim);
  }
  
  /// <summary>
  /// Creates and returns a move animation struct instance from current player position to a given cell
  /// </summary>
  MoveAnimation CreateMoveAnim(CellObject cellObject, Cell cell)
  {
    return new MoveAnimation(cellObject, cell, movementSpeed);
  }
  
  /// <summary>
  /// Method invoked when an enemy is killed by a friendly
  /// 
  /// Retrieves the list of enemies from the grid.
  /// If no enemies if left, 
  /// then initiate game manager's 'AllEnemiesDestroyed' coroutine
  /// </summary>
  /// <param name="enemyType">
  /// Type of enemy which was killed
  /// </param>
  public override void SomeEnemyKilled(EnemyType enemyType)
  {
    List<CellObject> enemies = EnemyList();
    Debug.Log(enemies.Count);
    // Only an empty enemy list triggers stage advancement. AllEnemiesDestroyed acts only in the
    // Inspection and NeutronCannon stages.
    if (enemies.Count == 0)
    {
      StartCoroutine(AllEnemiesDestroyed());
    }
  }
  
  /// <summary>
  /// Pauses the game by changing game state to state to 'PlayState.Paused'
  /// Shows the pause menu UI to the user
  /// </summary>
  public override void PauseGame()
  {
    playState = PlayState.Paused;
    // A time scale of 0 freezes time-based animation until ResumeGame sets it back to 1.
    Time.timeScale = 0;
    ui.ShowPauseMenu();
  }
  
  /// <summary>
  /// Show the alert dialog UI to the user
  /// </summary>
  /// <param name="text">The alert text</param>
  /// <param name="dismissText">The label text of the OK button</param>
  /// <param name="alertTag">The tag which helps identify when the alert dialog's 
  /// button is pressed, which alert's dialog UI was called 
  /// from the same class</param>
  public override void ShowAlert(string text, string dismissText, int alertTag)
  {
    // Alerts pause the game the same way the pause menu does, and Update does nothing until play
    // resumes.
    playState = PlayState.Paused;
    Time.timeScale = 0;
    ui.ShowAlert(text, dismissText, alertTag);
  }
  
  /// <summary>
  /// Overloaded method without a custom 'alertTag'
  /// </summary>
  /// <param name="text">The alert text</param>
  /// <param name="dismissText">The label text of the OK button</param>
  public override void ShowAlert(string text, string dismissText)
  {
    // -1 is the default tag, and AlertDismissed never reacts to it.
    ShowAlert(text, dismissText, -1);
  }
  
  /// <summary>
  /// Resumes the game by changing game state to state to 'PlayState.Playing'
  /// Hides the pause menu UI
  /// </summary>
  public override void ResumeGame()
  {
    playState = PlayState.Playing;
    Time.timeScale = 1;
    ui.HidePauseMenu();
  }
  
  /// <summary>
  /// Method invoked by the Exit cell when a player triggers it
  /// </summary>
  public override void PlayerReachedExit()
  {
    Debug.Log("PlayerReachedExit");
    if (mode == TutorialMode.Movement)
    {
      mode = TutorialMode.HyperJump;
      // Reloading the current scene restarts Start, which builds the stage for the new mode.
      Application.LoadLevel(Application.loadedLevel);
    }
    else if (mode == TutorialMode.HyperJump)
    {
      mode = TutorialMode.Enemy;
      Application.LoadLevel(Application.loadedLevel);
    }
    else if (mode == TutorialMode.Enemy)
    {
      mode = TutorialMode.Inspection;
      Application.LoadLevel(Application.loadedLevel);
    }
  }
  
  /// <summary>
  /// Method invoked when no enemies are left in the grid
  /// </summary>
  public override IEnumerator AllEnemiesDestroyed()
  {
    if (mode == TutorialMode.Inspection)
    {
      // WaitForSeconds uses scaled time, so this delay does not finish while the time scale is 0.
      yield return new WaitForSeconds (2);
      mode = TutorialMode.NeutronCannon;
      Application.LoadLevel(Application.loadedLevel);
    }
    else if (mode == TutorialMode.NeutronCannon)
    {
      yield return new WaitForSeconds (2);
      mode = TutorialMode.Complete;
      Application.LoadLevel(Application.loadedLevel);
    }
  }
  
  /// <summary>
  /// Method invoked by the Player when a player's health drops to zero or lesser
  /// </summary>
  public override IEnumerator PlayerDied()
  {
    Debug.Log("Player Died");
    // Leaving the Playing state stops turn processing in Update during the delay. Reloading then
    // repeats the same stage, because mode is unchanged.
    playState = PlayState.PlayerDead;
    yield return new WaitForSeconds (2);
    Application.LoadLevel(Application.loadedLevel);
  }
  
  /// <summary>
  /// Exits the tutorial and restores game status to normal
  /// </summary>
  public override void ExitTutorial()
  {
    // The time scale is restored because leaving from a pause or alert would otherwise carry a
    // time scale of 0 into the next scene.
    Time.timeScale = 1;
    Application.LoadLevel("Main");
  }
  
  public override void Main()
  {
  }   
  #endregion
}
