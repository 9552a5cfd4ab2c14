/*
 * Runs a grid battleship game on a UI canvas. Start2 sizes the cells of both grids, fills the ship
 * panel, counts ships and ship cells, and goes straight into solo mode. A coroutine creates each
 * grid one cell at a time, and its callback starts either player placement or random enemy
 * placement. PanelShip pointer events drive placement through PlayerPlacementDown, then Drag, then
 * Up, and placed ships move through ShipMovementDown, Drag and Up. Shots fired on the enemy grid
 * alternate with EnemyIA in Match mode; in Solo mode the player keeps shooting until soloTries is
 * reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battleships
{
    public class Controller : Level
    {
        /// <summary>
        /// Solo creates only the enemy grid and limits the player to soloTries shots. Match creates
        /// both grids, lets the player place ships and has the enemy shoot back.
        /// </summary>
        public enum Mode { Solo, Match }

        [System.Serializable]
        public class ShipModel
        {
            public Sprite sprite;
            public int size;
            public int amount;
        }

        public ShipModel[] shipModels;

        [Header("Refs")]
        public GameObject selectModePanel;

        [Space]
        public GameObject shipPrefab;

        [Space]
        public GameObject placementPanel;
        public Transform placementParent;
        public GameObject placementButtonPrefab;

        public GameObject placementFinishPanel;

        [Space]
        public GameObject cellPrefab;

        public RectTransform playerGridRectTransform;
        public RectTransform playerShipsParentTransform;
        public GridLayoutGroup playerBoardGridLayout;
        public GameObject playerClickDetection;

        public RectTransform enemyGridRectTransform;
        public RectTransform enemyShipsParentTransform;
        public GridLayoutGroup enemyBoardGridLayout;
        public GameObject enemyClickDetection;

        [Header("Debug")]
        public Vector2 cellSize;
        /// <summary>
        /// Every placement and movement handler returns at once unless this is set.
        /// </summary>
        public bool placingShips;
        public bool playerTurn;
        public bool firstTime;

        /// <summary>
        /// totalBoardShips is the sum of the model amounts. totalHits is the number of ship cells
        /// one side must hit to sink every ship. playerHits and enemyHits count the hits each side
        /// has landed.
        /// </summary>
        public int totalBoardShips;
        public int totalPlayerShips;
        public int totalEnemyShips;
        public int totalHits;
        public int playerHits;
        public int enemyHits;

        /// <summary>
        /// Top-left world corner of each grid, read after the pivot is moved there. Pointer
        /// positions are measured from these.
        /// </summary>
        public float playerGridRectX;
        public float playerGridRectY;
        public float enemyGridRectX;
        public float enemyGridRectY;

        /// <summary>
        /// Indexed [row, column], that is [y, x], and filled by CellCreationRoutine.
        /// </summary>
        Cell[,] playerCells;
        Cell[,] enemyCells;

        /// <summary>
        /// Cells per side of each square board.
        /// </summary>
        public int size = 5;

        public float spacing = 1;

        /// <summary>
        /// One delay object, reused between every two cell creations.
        /// </summary>
        YieldInstruction offsetTimeYield;

        public float cellOffsetTime = .1f;

        [Space]
        bool solo;
        public int soloTries = 10;
        /// <summary>
        /// Shots the player has fired so far, compared with soloTries in solo mode.
        /// </summary>
        int currentTries;

        /// <summary>
        /// State of a ship being dragged out of the panel. PlayerPlacementDown sets it, and Drag
        /// and Up read it. placementPositionX/Y hold the last cell where the whole ship fitted, and
        /// placementEntered records whether it ever fitted.
        /// </summary>
        GameObject placementObject;
        RectTransform placementRect;
        Ship placementShip;
        PanelShip placementPanelShip;
        int placementPositionX, placementPositionY;
        bool placementEntered;

        [Space]
        Ship movementShip;
        RectTransform movementRect;
        int movementPosX, movementPosY;

        /// <summary>
        /// One cell width along x. A ship rotated by -90 degrees about a top-left pivot swings one
        /// cell width to the left of its column, and adding this puts it back.
        /// </summary>
        public Vector2 rotationOffset;

        /// <summary>
        /// The enemy AI's memory of its last successful shot. The next shot is tried next to
        /// lastCell.
        /// </summary>
        bool lastHit;
        Cell lastCell;


        /// <summary>
        /// Sets the shared static references in Awake, so Cell, Ship and PanelShip instances can
        /// reach this controller before any of their pointer events arrive.
        /// </summary>
        void Awake()
        {
            Cell.controller = this;
            Ship.controller = this;
            PanelShip.controller = this;
        }

        protected override void Start2()
        {
            gameTimeMode = false;

            offsetTimeYield = new WaitForSeconds(cellOffsetTime);

            // Calcular tamaño de celdas
            cellSize = playerGridRectTransform.rect.size;
            // Makes the cell square by copying the larger side. Example: a 500x400 grid with size
            // 5 and spacing 1 becomes 500x500, then 495x495 after spacing, then 99x99 per layout
            // cell.
            if (cellSize.x >= cellSize.y)
            {
                cellSize.y = cellSize.x;
            }
            else
            {
                cellSize.x = cellSize.y;
            }

            var s = spacing * size;

            cellSize.x -= s;
            cellSize.y -= s;

            cellSize /= size;

            // Asignar valores de Grids
            playerBoardGridLayout.spacing = new Vector2(spacing, spacing);
            playerBoardGridLayout.cellSize = cellSize;

            enemyBoardGridLayout.spacing = new Vector2(spacing, spacing);
            enemyBoardGridLayout.cellSize = cellSize;

            // Recomputed without spacing for the pointer maths: 500/5 = 100 and 400/5 = 80,
            // squared to 100x100.
            cellSize = playerGridRectTransform.rect.size / size;

            if (cellSize.x >= cellSize.y)
            {
                cellSize.y = cellSize.x;
            }
            else
            {
                cellSize.x = cellSize.y;
            }

            rotationOffset = new Vector2(cellSize.x, 0);

            // Usar la esquina de arriba a la izquiera como pívot
            playerGridRectTransform.pivot = Vector2.up;
            enemyGridRectTransform.pivot = Vector2.up;

            // Calcular posición (izqueirda, arriba)
            playerGridRectX = playerGridRectTransform.position.x;
            playerGridRectY = playerGridRectTransform.position.y;

            enemyGridRectX = enemyGridRectTransform.position.x;
            enemyGridRectY = enemyGridRectTransform.position.y;

            // Desactivar 
            placementPanel.SetActive(false);

            // Builds one PanelShip button per model while the placement panel is still hidden.
            FillShipsPanel();

            placementFinishPanel.SetActive(false);

            totalBoardShips = totalPlayerShips = totalEnemyShips = 0;
            totalHits = playerHits = enemyHits = 0;
            currentTries = 0;

            // Example: models {size 3, amount 1} and {size 2, amount 2} give totalBoardShips 3 and
            // totalHits 3 + 4 = 7.
            foreach (var ship in shipModels)
            {
                totalBoardShips += ship.amount;
                totalHits += ship.amount * ship.size;
            }

            // Desactivar colliders de zonas de detección de clicks
            playerClickDetection.SetActive(false);
            enemyClickDetection.SetActive(false);

            lastHit = false;
            lastCell = null;

            // Both arrays are allocated here, before CallbackSelectMode starts coroutines that
            // fill them.
            playerCells = new Cell[size, size];
            enemyCells = new Cell[size, size];

            CallbackSelectMode(Mode.Solo);
        }

        void FillShipsPanel()
        {
            foreach (var ship in shipModels)
            {
                Instantiate(placementButtonPrefab, placementParent).GetComponent<PanelShip>().Set(ship);
            }
        }

        #region Player
        // Callback desde el botón de selección
        public void CallbackSelectMode(Mode mode)
        {
            // In Match mode both grids fill side by side. Player placement starts only when the
            // enemy grid's coroutine finishes.
            switch (mode)
            {
                case Mode.Solo:
                    solo = true;

                    StartCoroutine(CellCreationRoutine(enemyCells, enemyGridRectTransform, false, () => 
                        {
                            EnemyPlacementStart();
                    })); // Comenzar a crear las celdas enemigas
                    break;
                case Mode.Match:
                    solo = false;

                    StartCoroutine(CellCreationRoutine(playerCells, playerGridRectTransform, true)); // Comenzar a crear las celdas del jugador

                    StartCoroutine(CellCreationRoutine(enemyCells, enemyGridRectTransform, false, () => 
                        {
                            PlayerPlacementStart();
                    })); // Comenzar a crear las celdas enemigas
                    break;
            }
        }

        /// <summary>
        /// Creates size*size cells row by row. Index i maps to y = i / size and x = i % size, so
        /// with size 5, i = 7 is row 1, column 2. Each cell waits offsetTimeYield, and endCallback
        /// runs after the last one.
        /// </summary>
        IEnumerator CellCreationRoutine(Cell[,] matrix, RectTransform parent, bool isPlayer, System.Action endCallback = null)
        {
            for (int i = 0; i < size * size; i++)
            {
                var cell = Instantiate(cellPrefab, parent).GetComponent<Cell>();
                cell.y = i / size; cell.x = i % size;

                cell.hit = false;

                matrix[cell.y, cell.x] = cell;

                yield return offsetTimeYield;
            }

            if(endCallback != null)
            {
                endCallback();
            }
        }

        void PlayerPlacementStart()
        {
            placingShips = true;
            placementPanel.SetActive(true);
        }

        // Callback desde el botón de terminado
        public void CallbackFinishShipPlacement()
        {
            // Presses are ignored until every ship in totalBoardShips has been placed.
            if(totalPlayerShips < totalBoardShips)
            {
                return;
            }

            placingShips = false;

            placementFinishPanel.SetActive(false);

            EnemyPlacementStart();
        }

        protected override void Restart2()
        {
            // Tries used and cells hit stay on the board, so the scene starts over.
            ManagerScenes.ReloadScene();
        }
        #endregion

        
        #region Enemy
        /// <summary>
        /// Places every copy of every model on the enemy board at random, horizontally first, then
        /// vertically. casillasUsadas marks the taken cells. Each copy gets up to 100 draws. A
        /// 101st draw returns from the whole method at once, before click detection is enabled or a
        /// turn starts.
        /// </summary>
        void EnemyPlacementStart()
        {
            bool[,] casillasUsadas = new bool[size, size];

            for (int i = 0; i < shipModels.Length; i++)
            {
                var model = shipModels[i];

                for (int j = 0; j < model.amount; j++)
                {
                    bool placed = false;
                    int tries = 0;

                    do
                    {
                        tries++;
                        if(tries > 100)
                        {
                            Debug.Log("FUCK YOU");
                            return;
                        }

                        int y = Random.Range(0, size);
                        // Random.Range's upper bound is exclusive. With size 5 and a ship of 3, x
                        // is 0, 1 or 2.
                        int x = Random.Range(0, size - model.size + 1);

                        // A draw whose start cell is already taken is skipped without using either
                        // orientation.
                        if (!casillasUsadas[y, x])
                        {
                            // Horizontal attempt: row y, starting column x, extending right.
                            placed = HasFreeSpace(y, x, model.size, true, enemyCells);

                            if (placed)
                            {
                                GameObject go = Instantiate(shipPrefab, enemyShipsParentTransform);
                                Ship ship = go.GetComponent<Ship>();
                                RectTransform rect = go.transform as RectTransform;

                                ship.Set(rect, x, y, model.size);

                                ship.Set(model.sprite);

                                // Enemy ships start hidden.
                                ship.Hide();

                                ship.horizontal = true;

                                // One cell high and size cells wide, using the full cell pitch.
                                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
                                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x * ship.size);

                                rect.anchoredPosition = enemyCells[y, x].rect.anchoredPosition;

                                for (int k = 0; k < ship.size; k++)
                                {
                                    casillasUsadas[y, x + k] = true;
                                    enemyCells[y, x + k].hasShip = true;
                                    enemyCells[y, x + k].ship = ship;
                                }

                                // placed is true here, so continue reaches the while test and ends
                                // the loop for this copy.
                                continue;
                            }
                            else
                            {
                                // Comprobar los espacios verticales
                                placed = (x != y) && HasFreeSpace(x, y, model.size, false, enemyCells);

                                // The vertical attempt reuses the draw with roles swapped: x
                                // becomes the row and y the column. Since x was drawn at most size
                                // - model.size, the ship still fits below it.
                                if (placed)
                                {
                                    GameObject go = Instantiate(shipPrefab, enemyShipsParentTransform);
                                    Ship ship = go.GetComponent<Ship>();
                                    RectTransform rect = go.transform as RectTransform;

                                    ship.Set(rect, y, x, model.size);

                                    ship.Set(model.sprite);

                                    ship.Hide();

                                    // Built horizontal first, so that RotateShip turns it to
                                    // vertical and adds rotationOffset.
                                    ship.horizontal = true;

                                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
                                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x * ship.size);

                                    rect.anchoredPosition = enemyCells[x, y].rect.anchoredPosition;

                                    RotateShip(ship, enemyCells);

                                    for (int k = 0; k < ship.size; k++)
                                    {
                                        casillasUsadas[x + k, y] = true;
                                        enemyCells[x + k, y].hasShip = true;
                                        enemyCells[x + k, y].ship = ship;
                                    }

                                    continue;
                                }
                            }
                        }
                    }
                    while (!placed);
                }
            }

            totalEnemyShips = totalBoardShips;

            // Click detection is enabled only after the enemy ships exist, so no shot can come
            // earlier.
            enemyClickDetection.SetActive(true);
            playerClickDetection.SetActive(true);

            StartPlayerTurn();
        }
        #endregion

        #region Colocación
        /// <summary>
        /// Creates a drag copy sized to the model, with a top-left pivot, at the pointer position.
        /// placementEntered is cleared so that a drop outside the grid discards it.
        /// </summary>
        public void PlayerPlacementDown(Vector2 pos, ShipModel shipModel, PanelShip panelShip)
        {
            if (!placingShips)
            {
                return;
            }

            placementPanelShip = panelShip;

            // Crear el barco de colocación
            placementObject = Instantiate(shipPrefab, playerShipsParentTransform);
            placementShip = placementObject.GetComponent<Ship>();

            placementRect = placementObject.transform as RectTransform;
            placementRect.pivot = Vector2.up;

            placementRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
            placementRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x * shipModel.size);

            placementRect.position = pos;

            placementShip.Set(shipModel.sprite);

            placementEntered = false;
        }

        public void PlayerPlacementDrag()
        {
            if (!placingShips)
            {
                return;
            }

            Vector2 mousePosition = Input.mousePosition;
            if (RectTransformUtility.RectangleContainsScreenPoint(playerGridRectTransform, mousePosition))
            {
                mousePosition.x -= playerGridRectX;
                mousePosition.y -= playerGridRectY;

                // Example: grid corner (100, 600), pitch 100, pointer (350, 420). The offset is
                // (250, -180), which gives column 2, row 1.
                int posicionX = Mathf.FloorToInt(mousePosition.x / cellSize.x);
                int posicionY = Mathf.FloorToInt(Mathf.Abs(mousePosition.y) / cellSize.y);

                // Snaps only where the whole ship fits horizontally. Otherwise the ship stays at
                // the last cell where it snapped.
                if (HasFreeSpace(posicionY, posicionX, placementPanelShip.shipModel.size, true, playerCells))
                {
                    // Si encaja en el panel, se deja colocado
                    placementEntered = true;

                    placementRect.anchoredPosition = playerCells[posicionY, posicionX].rect.anchoredPosition;

                    placementPositionY = posicionY;
                    placementPositionX = posicionX;
                }
            }
            else
            {
                // Once the ship has snapped into the grid, leaving it no longer drags the ship out.
                if (!placementEntered)
                {
                    // De lo contrario, se sigue al puntero
                    placementRect.position = mousePosition;
                }
            }
        }

        public void PlayerPlacementUp()
        {
            if (!placingShips)
            {
                return;
            }

            // A ship that snapped into the grid is committed at its last snapped cell.
            if (placementEntered)
            {
                // Lowers the panel's remaining count for this model.
                placementPanelShip.Substract();

                placementShip.Set(placementRect, placementPositionX, placementPositionY, placementPanelShip.shipModel.size);

                // Marks every cell the horizontal ship covers, from the snapped start cell to the
                // right.
                for (int i = 0; i < placementShip.size; i++)
                {
                    Cell cell = playerCells[placementPositionY, placementPositionX + i];
                    cell.hasShip = true;
                    cell.ship = placementShip;

                    placementShip.placed = true;
                }

                totalPlayerShips++;

                // The last ship hides the panel and shows the finish button, which leads to
                // CallbackFinishShipPlacement.
                if(totalPlayerShips == totalBoardShips)
                {
                    placementPanel.SetActive(false);
                    placementFinishPanel.SetActive(true);
                }
            }
            else
            {
                // A drop that never snapped into the grid discards the ship, and the count is
                // unchanged.
                Destroy(placementObject);
                placementPanelShip = null;
            }
        }

        /// <summary>
        /// Clears the ship's current cells so that HasFreeSpace does not see the ship itself as
        /// blocking while it is dragged. The start position is kept, so a drop with no fitting cell
        /// restores the ship where it was.
        /// </summary>
        public void ShipMovementDown(Ship ship)
        {
            if (!placingShips)
            {
                return;
            }

            movementShip = ship;
            movementRect = ship.rect;

            movementPosX = ship.x;
            movementPosY = ship.y;

            if (movementShip.horizontal)
            {
                for (int i = 0; i < movementShip.size; i++)
                {
                    Cell cell = playerCells[movementPosY, movementPosX + i];
                    cell.hasShip = false;
                    cell.ship = null;
                }
            }
            else
            {
                for (int i = 0; i < movementShip.size; i++)
                {
                    Cell cell = playerCells[movementPosY + i, movementPosX];
                    cell.hasShip = false;
                    cell.ship = null;
                }
            }
        }

        public void ShipMovementDrag(Ship ship)
        {
            if (!placingShips)
            {
                return;
            }

            Vector2 mousePosition = Input.mousePosition;

            if (RectTransformUtility.RectangleContainsScreenPoint(playerGridRectTransform, mousePosition))
            {
                mousePosition.x -= playerGridRectX;
                mousePosition.y -= playerGridRectY;

                int posicionX = Mathf.FloorToInt(mousePosition.x / cellSize.x);
                int posicionY = Mathf.FloorToInt(Mathf.Abs(mousePosition.y) / cellSize.y);

                // Tests the ship's current orientation, using the same pointer-to-cell conversion
                // as PlayerPlacementDrag.
                if (HasFreeSpace(posicionY, posicionX, movementShip.size, movementShip.horizontal, playerCells))
                {
                    Debug.Log("HasFreeSpace");
                    movementRect.anchoredPosition = playerCells[posicionY, posicionX].rect.anchoredPosition;

                    // Vertical ships are rotated, so they need the offset to stay over their
                    // column.
                    if(!movementShip.horizontal)
                    {
                        movementRect.anchoredPosition += rotationOffset;
                    }

                    movementPosX = posicionX;
                    movementPosY = posicionY;
                }
            }
        }

        /// <summary>
        /// Commits the move at the last fitting cell and marks its cells again, in the ship's
        /// orientation.
        /// </summary>
        public void ShipMovementUp(Ship ship)
        {
            if (!placingShips)
            {
                return;
            }

            // Seguridad para no rellenar cuando no se debería
            if (ship != movementShip)
            {
                return;
            }

            movementShip.SetPosition(movementPosX, movementPosY);

            if (movementShip.horizontal)
            {
                for (int i = 0; i < movementShip.size; i++)
                {
                    Cell cell = playerCells[movementPosY, movementPosX + i];
                    cell.hasShip = true;
                    cell.ship = movementShip;
                }
            }
            else
            {
                for (int i = 0; i < movementShip.size; i++)
                {
                    Cell cell = playerCells[movementPosY + i, movementPosX];
                    cell.hasShip = true;
                    cell.ship = movementShip;
                }
            }

            movementShip = null;
        }

        /// <summary>
        /// Walks size cells from (y, x), to the right or downward. It fails as soon as a cell
        /// passes the board edge (this.size) or already holds a ship. Only the far end is checked
        /// against the edge, so callers pass start indices inside the board. Example: board 5, x =
        /// 3, ship 3 horizontal gives 3 + 2 = 5, so false.
        /// </summary>
        bool HasFreeSpace(int y, int x, int size, bool horizontal, Cell[,] matrix)
        {
            if (horizontal)
            {
                for (int i = 0; i < size; i++)
                {
                    if (x + i >= this.size || matrix[y, x + i].hasShip)
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < size; i++)
                {
                    if (y + i >= this.size || matrix[y + i, x].hasShip)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a ship between horizontal and vertical about its start cell. If the turned
        /// orientation does not fit, the ship keeps its orientation and its current cells are
        /// marked again. The fit check counts every marked cell as blocked, including the start
        /// cell.
        /// </summary>
        public void RotateShip(Ship ship, Cell[,] matrix)
        {
            if (ship.size == 1)
            {
                matrix[ship.y, ship.x].hasShip = true;
                matrix[ship.y, ship.x].ship = ship;
            }

            if (!HasFreeSpace(ship.y, ship.x, ship.size, !ship.horizontal, matrix))
            {
                if (ship.horizontal)
                {
                    // rellenar horizontal
                    for (int i = 0; i < ship.size; i++)
                    {
                        Cell cell = matrix[ship.y, ship.x + i];
                        cell.hasShip = true;
                        cell.ship = ship;
                    }
                }
                else
                {
                    // rellenar vertical
                    for (int i = 0; i < ship.size; i++)
                    {
                        Cell cell = matrix[ship.y + i, ship.x];
                        cell.hasShip = true;
                        cell.ship = ship;
                    }
                }

                return;
            }

            // Horizontal to vertical: marks the cells downward, rotates -90 degrees and shifts
            // right by rotationOffset. The other branch reverses all three steps.
            if (ship.horizontal)
            {
                for (int i = 0; i < ship.size; i++)
                {
                    Cell cell = matrix[ship.y + i, ship.x];
                    cell.hasShip = true;
                    cell.ship = ship;
                }

                ship.horizontal = false;
                ship.rect.localRotation = Quaternion.Euler(0, 0, -90);

                ship.rect.anchoredPosition += rotationOffset;
            }
            else
            {
                for (int i = 0; i < ship.size; i++)
                {
                    Cell cell = matrix[ship.y, ship.x + i];
                    cell.hasShip = true;
                    cell.ship = ship;
                }

                ship.horizontal = true;
                ship.rect.localRotation = Quaternion.identity;

                ship.rect.anchoredPosition -= rotationOffset;
            }
        }
        #endregion

        #region Detection clicks
        public void CallbackPlayerDetection()
        {
            Debug.Log("Naah");
        }

        /// <summary>
        /// Turns the pointer into an enemy cell with the same maths as the drag handlers, so the
        /// click must land inside the enemy grid.
        /// </summary>
        public void CallbackEnemyDetection()
        {
            if (!playerTurn)
            {
                return;
            }

            Vector2 mousePosition = Input.mousePosition;

            mousePosition.x -= enemyGridRectX;
            mousePosition.y -= enemyGridRectY;

            int positionX = Mathf.FloorToInt(mousePosition.x / cellSize.x);
            int positionY = Mathf.FloorToInt(Mathf.Abs(mousePosition.y) / cellSize.y);

            Cell cell = enemyCells[positionY, positionX];

            // No permitir repetir celdas
            if (cell.hit)
            {
                return;
            }

            // A hit counts toward playerHits and marks both the cell and its ship.
            if (cell.hasShip)
            {
                playerHits++;
                cell.Hit(true);
                cell.ship.Hit(true);
            }
            else
            {
                cell.Hit(false);
            }

            // Every shot at a cell not yet shot uses up a try, hit or miss.
            currentTries++;

            // The win is tested before the try limit, so a solo shot that sinks the last ship on
            // the final try still wins.
            if (playerHits >= totalHits)
            {
                Debug.Log("Game won");
                End(true);
            }
            else if (solo && currentTries >= soloTries)
            {
                Debug.Log("Game lost");
                End(false);
            }

            EndPlayerTurn();
        }

        /// <summary>
        /// Two strategies. After a hit, the AI shoots the first neighbour of lastCell, in the order
        /// right, left, down, up, that is on the board and not yet shot, so a run of hits follows a
        /// line. Otherwise it shoots a random cell that has not been shot.
        /// </summary>
        void EnemyIA()
        {
            bool shotFired = false;
            int tries = 0;

            // Si el último acertó comprobar si hay algún lado en el que no se haya dado
            if (lastHit)
            {
                Debug.Log("Last hit evaluation");

                Cell cell = null;

                // Comprobar que no se sale de rango o que no se ha dado ya el click

                // derecha
                if (lastCell.x + 1 < size && !playerCells[lastCell.y, lastCell.x + 1].hit)
                {
                    cell = playerCells[lastCell.y, lastCell.x + 1];
                }
                // izquierda
                else if (lastCell.x - 1 >= 0 && !playerCells[lastCell.y, lastCell.x - 1].hit)
                {
                    cell = playerCells[lastCell.y, lastCell.x - 1];
                }
                // abajo
                else if (lastCell.y + 1 < size && !playerCells[lastCell.y + 1, lastCell.x].hit)
                {
                    cell = playerCells[lastCell.y + 1, lastCell.x];
                }
                // arriba
                else if (lastCell.y - 1 >= 0 && !playerCells[lastCell.y - 1, lastCell.x].hit)
                {
                    // If all four neighbours are used, the hit is forgotten and the method runs
                    // again. That inner call takes the random branch, so the recursion goes only
                    // one level deep.
                    cell = playerCells[lastCell.y - 1, lastCell.x];
                }
                else
                {
                    // En caso de no entrar en ninguno no se ejecuta la siguiente parte
                    lastHit = false;
                    lastCell = null;
                    EnemyIA();
                    return;
                }

                shotFired = true;
                cell.Hit(cell.hasShip);

                if (cell.hasShip)
                {
                    enemyHits++;
                    cell.ship.Hit(false);

                    // The neighbour hit becomes the new centre for the next turn.
                    lastHit = true;
                    lastCell = cell;
                }
                else
                {
                    // Si no se acertó se desmarca el último acierto
                    lastHit = false;
                    lastCell = null;

                    Debug.Log("Enemy IA miss");
                }
            }
            // De lo contrario se hace el algoritmo normal
            else
            {
                // Draws random cells until one not yet shot is found. Only that draw fires.
                do
                {
                    tries++;

                    // After 100 draws that all land on hit cells, the enemy fires no shot and the
                    // turn ends.
                    if (tries > 100)
                    {
                        Debug.Log("FUCK YOU [IA]");
                        break;
                    }

                    int positionY = Random.Range(0, size);
                    int positionX = Random.Range(0, size);

                    if (!playerCells[positionY, positionX].hit)
                    {
                        shotFired = true;

                        Cell cell = playerCells[positionY, positionX];
                        cell.Hit(cell.hasShip);

                        if (cell.hasShip)
                        {
                            enemyHits++;
                            cell.ship.Hit(false);

                            lastHit = true;
                            lastCell = cell;
                        }
                        else
                        {
                            // Solo printear para eval
                            Debug.Log("Enemy IA miss");
                        }
                    }
                }
                while (!shotFired);
            }

            // Fin del juego?
            if (enemyHits >= totalHits)
            {
                Debug.Log("Game lost");
                End(false);
            }
            else
            {
                EndEnemyTurn();
            }
        }
        #endregion

        #region Turnos
        void StartPlayerTurn()
        {
            playerTurn = true;
        }

        /// <summary>
        /// In Match mode the enemy shoots at once, inside the same click handler. In Solo mode the
        /// player shoots again.
        /// </summary>
        void EndPlayerTurn()
        {
            playerTurn = false;

            if (!solo)
            {
                StartEnemyTurn();
            }
            else
            {
                StartPlayerTurn();
            }
        }

        void StartEnemyTurn()
        {
            playerTurn = false;
            EnemyIA();
        }

        void EndEnemyTurn()
        {
            playerTurn = false;
            StartPlayerTurn();
        }
        #endregion
    }
}
