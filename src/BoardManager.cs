/*
 * Runs a tiger-versus-goat hunt board game in which two turn coroutines start each other until one
 * side wins. Pieces sit as children of Position spots, so child counts and the Prey/Predator tags
 * are the whole board state. Each spot's Movement lists its neighbours (oneHop) and its jump pairs
 * (twoHop: over one spot into another). Each side is either a human, whose taps arrive through the
 * static pressed position, or an AI whose choices depend on the static difficulty. Goats are
 * placed up to fifteen and then moved; tigers capture by jumping, and five kills or three trapped
 * tigers end the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BoardManager : MonoBehaviour {
    public GameObject[] Predator;
    public GameObject[] Prey;
    /// <summary>
    /// Board spots by index; a piece occupies a spot by being its child, and each spot carries a
    /// Movement.
    /// </summary>
    public GameObject[] Position;
    /// <summary>
    /// The three tiger instances, respawned by every Reset; trap counting and the tiger AI walk all
    /// three.
    /// </summary>
    private GameObject[] predators;
    public GameObject popupManager;
    public GameObject TigerIndicator;
    public GameObject GoatIndicator;
    public GameObject closeButton;
    public string[] PredatorString;
    public string[] PreyString;
    private string winner;
    public Text killedPreyScore;
    public Text trappedPredatorScore;
    public Text placedPreyScore;
    public Text turnText;
    /// <summary>
    /// Live goats, added when placed and removed when captured; the goat AI picks movers from this
    /// list.
    /// </summary>
    private List<GameObject> preys = new List<GameObject>();
    /// <summary>
    /// Index into Predator, Prey and both name arrays, choosing the piece set and its display
    /// names.
    /// </summary>
    public int selectedSprites = 0;
    /// <summary>
    /// Static, so it keeps its value across instances and scene loads; the AI branches handle 1, 2
    /// and 3.
    /// </summary>
    public static int difficulty;
    private int placedPreys = 0;
    private int killedPreys = 0;
    private int trappedPredators = 0;
    /// <summary>
    /// -1 means no spot is pressed; the AI also writes it so its moves replay as taps.
    /// </summary>
    private static int pressedPosition;
    /// <summary>
    /// Counts half-moves from 2 and is displayed halved, so the display starts at turn 1 and rises
    /// after each goat-tiger pair.
    /// </summary>
    private static int turnNum = 2;
    private int targetPosition = 0;
    private float animationSpeed;
    /// <summary>
    /// Flips only when a move completes; every wait loop and AI step polls it to learn whether a
    /// move happened.
    /// </summary>
    private bool isPreysTurn;
    public static bool AIGoat = false;
    public static bool AITiger = false;
    public static bool isSignedIntoGoogle = false;
    private Transform selectedObject;
    public AudioClip GoatSound;
    private AudioSource music;

    public static int GetPressedPosition() {
        return pressedPosition;
    }

    public static void SetPressedPosition(int x) {
        pressedPosition = x;
    }

    void Awake() {
        Reset();
    }

    void Start() {
        // Goats always move first; every later turn runs inside the coroutine chain started here.
        StartCoroutine(TurnOfPrey());
    }

    public void Reset() {
        closeButton.SetActive(true);
        animationSpeed = 0.5f;
        turnNum = 2;
        popupManager.GetComponent<PopupManager>().disableEndGame();
        pressedPosition = -1;
        isPreysTurn = true;
        placedPreys = 0;
        selectedObject = null;
        killedPreys = 0;
        trappedPredators = 0;
        // A fresh array is filled by SpawnPredators; later code expects all three slots set.
        predators = new GameObject[3];
        SpawnPredators();
        Debug.Log("reset is working");
    }

    IEnumerator HandleGameEnd() {
        Debug.Log("Game has ended");
        yield return StartCoroutine(SetWinnerText());
        // If a human tiger beats the goat AI at difficulty 1, level 2 unlocks. If a human goat
        // beats the tiger AI at difficulty 1, level 5 unlocks. Goat-AI and tiger-AI levels
        // therefore sit three apart.
        if (difficulty < 3 && AIGoat && winner == PredatorString[selectedSprites])
        {

            PlayerPrefsManager.UnlockLevel(difficulty + 1);
        }
        if (difficulty < 3 && AITiger && winner == PreyString[selectedSprites])
        {
            PlayerPrefsManager.UnlockLevel(difficulty + 4);
        }
        popupManager.GetComponent<PopupManager>().enableEndGame();
    }

    IEnumerator SetWinnerText() {
        closeButton.SetActive(false);
        WinDisplay.winnerText = winner + " Wins!";
        yield return null;
    }

    private void UpdateText() {
        
        if (isPreysTurn == true) {
            TigerIndicator.GetComponent<Image>().color = new Color(0f, 0f, 0f, 255f);
            GoatIndicator.GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        } else {
            GoatIndicator.GetComponent<Image>().color = new Color(0f, 0f, 0f, 255f);
            TigerIndicator.GetComponent<Image>().color = new Color(255f, 255f, 255f, 255f);
        }
        killedPreyScore.text = PreyString[selectedSprites] + "s Killed  " + killedPreys + "/5";
        trappedPredatorScore.text = PredatorString[selectedSprites] + "s Trapped  " + trappedPredators + "/3";
        placedPreyScore.text = PreyString[selectedSprites] + "s Placed  " + placedPreys + "/15";
        // Integer division: turnNum 5 shows as turn 2.
        turnText.text = "Turn Number " + turnNum / 2;
    }

    private bool HasGameEnded() {
        // The trap count is rebuilt first because the last move can free or block a tiger.
        SetPredatorsTrapped();
        if (killedPreys >= 5) {
            winner = PredatorString[selectedSprites];
            return true;
        }

        if (trappedPredators >= 3) {
            winner = PreyString[selectedSprites];
            return true;
        }

        return false;
    }

    IEnumerator TurnOfPrey() {
        UpdateText();
        if (AIGoat == false) {
            // During placement SpawnPrey is polled each frame until a tap on an empty spot passes
            // the turn.
            if (placedPreys < 15) {
                while (isPreysTurn == true) {
                    SpawnPrey();
                    yield return null;
                }
            }
            else
            {
                while (isPreysTurn == true)
                {
                    // Selection is polled every frame, so tapping another goat switches the
                    // selection before a destination is tapped.
                    Select("Prey");
                    // Validation passes destroy false so nothing is captured here;
                    // PlaceSelectedObject repeats the check with capture on.
                    if (selectedObject && pressedPosition != -1 && Position[pressedPosition].transform.childCount == 0 && checkIfPossible(selectedObject.parent.GetComponent<Movement>(), pressedPosition, false)) {
                        // Keeps the target index, because pressedPosition can change from input
                        // while the move animates.
                        targetPosition = pressedPosition;
                        UnHighLightSelectedObject();
                        // While animating, the piece stays parented to its old spot, so the board
                        // still counts it there until it is reparented.
                        yield return StartCoroutine(MoveToPosition(selectedObject, Position[targetPosition].transform.position, animationSpeed));
                        PlaceSelectedObject(targetPosition);

                        break;
                    }
                    yield return null;
                }
            }
        }
        else {
            yield return StartCoroutine(GoatAction());
        }
        // Each turn awaits the next side's coroutine, so turns nest until the end check succeeds.
        if (HasGameEnded() == true) {
            UpdateText();
            yield return StartCoroutine(HandleGameEnd());
        } else {
            yield return StartCoroutine(TurnOfPredator());
        }
    }

    IEnumerator TurnOfPredator() {
        UpdateText();
        if (AITiger == false) {
            while (isPreysTurn == false) {
                Select("Predator");
                // A tiger destination is legal if it is adjacent or is the landing spot of a jump
                // over a goat.
                if (selectedObject && pressedPosition != -1 && Position[pressedPosition].transform.childCount == 0 && checkIfPossible(selectedObject.parent.GetComponent<Movement>(), pressedPosition, false)) {
                    targetPosition = pressedPosition;
                    UnHighLightSelectedObject();
                    yield return StartCoroutine(MoveToPosition(selectedObject, Position[pressedPosition].transform.position, animationSpeed));
                    PlaceSelectedObject(targetPosition);
                    break;
                }
                yield return null;
            }
        }
        else {
            yield return StartCoroutine(TigerAction());
        }
        if (HasGameEnded() == true) {
            UpdateText();
            yield return StartCoroutine(HandleGameEnd());
        } else {
            yield return StartCoroutine(TurnOfPrey());
        }
    }

    /// <summary>
    /// A tiger is trapped when it has no empty neighbour and no jump over a goat into an empty
    /// spot.
    /// </summary>
    private void SetPredatorsTrapped() {
        // Rebuilt from zero on every call rather than updated incrementally.
        trappedPredators = 0;
        bool canMove = false;
        int x, y;
        foreach (GameObject p in predators) {
            canMove = false;
            Movement m = p.transform.parent.GetComponent<Movement>();
            foreach (int i in m.oneHop) {
                if (Position[i].transform.childCount == 0) {
                    canMove = true;
                }
            }
            // A jump counts only when the middle spot holds a goat and the landing spot is empty.
            foreach (MultiDimensionalInt i in m.twoHop) {
                x = i.intArray[0];
                y = i.intArray[1];
                if (Position[x].transform.childCount > 0 && Position[x].transform.GetChild(0).CompareTag("Prey") && Position[y].transform.childCount == 0) {
                    canMove = true;
                }
            }
            if (canMove == false) {
                trappedPredators++;
            }
        }
    }

    /// <summary>
    /// Time is the fraction of the trip. With timeToMove 0.5 it grows by twice each frame's
    /// seconds, about 30 frames at 60 fps. Lerp clamps past 1, so the last frame lands exactly on
    /// p.
    /// </summary>
    IEnumerator MoveToPosition(Transform t, Vector3 p, float timeToMove) {
        var currentPos = t.position;
        var time = 0f;
        while (time < 1f) {
            time += Time.deltaTime / timeToMove;
            t.position = Vector3.Lerp(currentPos, p, time);
            yield return null;
        }
    }

    private void HighLightSelectedObject() {
        if (selectedObject) {
            SpriteRenderer s = selectedObject.parent.GetComponent<SpriteRenderer>();
            s.color = new Color(0f, 0f, 255f, 255f);
        }
    }

    private void UnHighLightSelectedObject() {
        if (selectedObject) {
            SpriteRenderer s = selectedObject.parent.GetComponent<SpriteRenderer>();
            s.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    private void Select(string s) {
        // Only a spot with exactly one child carrying the given tag is selectable; otherwise the
        // earlier selection stays.
        if (pressedPosition != -1 && Position[pressedPosition].transform.childCount == 1 && Position[pressedPosition].transform.GetChild(0).CompareTag(s)) {
            UnHighLightSelectedObject();
            selectedObject = Position[pressedPosition].transform.GetChild(0);
            HighLightSelectedObject();
            Debug.Log(s + " under position " + pressedPosition + " selected");
        }
    }

    private void PlaceSelectedObject(int pos) {
        // With destroy true, a legal jump removes the jumped goat inside checkIfPossible before
        // the piece is reparented.
        if (pos != -1 && Position[pos].transform.childCount == 0 && checkIfPossible(selectedObject.parent.GetComponent<Movement>(), pos, true)) {
            UnHighLightSelectedObject();
            selectedObject.position = Position[pos].transform.position;
            selectedObject.SetParent(Position[pos].transform);
            // Flipping the turn here is what ends the human wait loops and the AI retry loops.
            isPreysTurn = !isPreysTurn;
            turnNum++;
            selectedObject = null;
            
        }
    }

    /// <summary>
    /// Adjacent spots are legal for either side, and jumps only on the tiger's turn. Callers check
    /// that i is empty. Example: if the tiger's spot lists the pair (6, 12), target 12 is legal
    /// when spot 6 holds a goat and 12 is empty.
    /// </summary>
    private bool checkIfPossible(Movement source, int i, bool destroy) {
        if (checkOneHop(source, i)) {
            return true;
        }
        if (isPreysTurn == false) {
            int x, y;
            foreach (MultiDimensionalInt p in source.twoHop) {
                x = p.intArray[0];
                y = p.intArray[1];
                if (y == i && Position[x].transform.childCount > 0 && Position[x].transform.GetChild(0).CompareTag("Prey") && Position[y].transform.childCount == 0) {
                    if (destroy == true) {
                        KillGoat(Position[x]);
                        killedPreys++;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    private bool checkOneHop(Movement source, int i) {

        foreach (int j in source.oneHop) {
            if (j == i) {
                
                return true;
            }
        }

        return false;
    }

    private void KillGoat(GameObject pos) {
        // Removed from the list first so the goat AI no longer picks it as a mover.
        preys.Remove(pos.transform.GetChild(0).gameObject);
        Destroy(pos.transform.GetChild(0).gameObject);
        PlayGoatSound.playSound();
        
    }

    private void SpawnPrey() {
        // Taps on occupied spots are ignored; each successful placement counts and hands the turn
        // to the tigers.
        if (pressedPosition != -1) {
            Debug.Log(pressedPosition);
            if (Position[pressedPosition].transform.childCount == 0) {
                GameObject prey = Instantiate(Prey[selectedSprites]);
                preys.Add(prey);
                prey.transform.position = Position[pressedPosition].transform.position;
                prey.transform.SetParent(Position[pressedPosition].transform);
                placedPreys++;
                turnNum++;
                isPreysTurn = false;
            }
        }
    }

    private void SpawnPredators() {
        for (int i = 0; i < 3; i++) {
            predators[i] = Instantiate(Predator[selectedSprites]);
        }
        
       
        // The tigers start on spots 0, 3 and 4.
        predators[0].transform.position = Position[0].transform.position;
        predators[0].transform.SetParent(Position[0].transform);

        predators[1].transform.position = Position[3].transform.position;
        predators[1].transform.SetParent(Position[3].transform);

        predators[2].transform.position = Position[4].transform.position;
        predators[2].transform.SetParent(Position[4].transform);
    }

    private void PlaySound() {
        
        if (isPreysTurn) {
            music.clip = GoatSound;
        }
        else {
            music.clip = GoatSound;
        }
        
        music.Play();
    }

    /*  Tiger Methods   */

    IEnumerator TigerAction() {
        // Any available capture is taken first, by the first tiger and jump found, before the
        // difficulty strategy.
        foreach (GameObject p in predators) {
            Movement m = p.transform.parent.GetComponent<Movement>();
            // The spot index is parsed from the parent's name after its first 9 characters.
            int source = int.Parse(p.transform.parent.name.Remove(0, 9));
            foreach (MultiDimensionalInt i in m.twoHop) {
                int x = i.intArray[0];
                int y = i.intArray[1];
                if (Position[x].transform.childCount > 0 && Position[x].transform.GetChild(0).CompareTag("Prey") && Position[y].transform.childCount == 0) {
                    yield return StartCoroutine(PerformAction("Predator", source, y));
                    yield break;
                }
            }
        }
        if (difficulty == 3) {
            yield return StartCoroutine(TigerHardDifficulty());
        }
        else if (difficulty == 2) {
            // At difficulty 2 the hard and easy strategies each run half the time.
            float probability = Random.Range(0f, 1f);
            if (probability < 0.5f) {
                yield return StartCoroutine(TigerHardDifficulty());
            } else {
                yield return StartCoroutine(TigerEasyDifficulty());
            }
        }
        else if (difficulty == 1) {
            yield return StartCoroutine(TigerEasyDifficulty());
        }
    }

    IEnumerator TigerEasyDifficulty() {
        // Picks a random tiger and neighbour, retrying without yielding until an empty neighbour
        // is chosen and the move flips the turn.
        while (isPreysTurn == false) {
            GameObject source = predators[Random.Range(0, 3)].transform.parent.gameObject;
            Movement m = source.GetComponent<Movement>();
            int destination = m.oneHop[Random.Range(0, m.oneHop.Length)];
            Debug.Log(int.Parse(source.name.Remove(0, 9)) + "" + destination);
            if (Position[destination].transform.childCount == 0) {
                yield return StartCoroutine(PerformAction("Predator", int.Parse(source.name.Remove(0, 9)), destination));
            }
        }
        yield return null;
    }

    IEnumerator TigerHardDifficulty() {
        // First pass moves a tiger onto an empty neighbour from which a jump over a goat would be
        // open next turn.
        foreach (GameObject p in predators) {
            Movement m = p.transform.parent.GetComponent<Movement>();
            int source = int.Parse(p.transform.parent.name.Remove(0, 9));
            foreach (int i in m.oneHop) {
                if (Position[i].transform.childCount == 0) {
                    // TigerActionTwoHop does nothing once the turn has flipped, so only the first
                    // qualifying move is made.
                    yield return StartCoroutine(TigerActionTwoHop(i, source, i));
                }
            }
        }
        // Second pass looks one step further: an empty neighbour leading to another empty spot
        // with an open jump. Only the first step is taken.
        foreach (GameObject p in predators) {
            Movement m = p.transform.parent.GetComponent<Movement>();
            int source = int.Parse(p.transform.parent.name.Remove(0, 9));
            foreach (int j in m.oneHop) {
                if (Position[j].transform.childCount == 0) {
                    yield return StartCoroutine(TigerActionOneHop(j, source, j));
                }
            }
        }
        // If neither pass moved a tiger, a random move is made.
        if (isPreysTurn == false) {
            yield return StartCoroutine(TigerEasyDifficulty());
        }
        yield return null;
    }

    /// <summary>
    /// src is the spot being evaluated; actsrc and actdest are the move actually performed when it
    /// qualifies.
    /// </summary>
    IEnumerator TigerActionTwoHop(int src, int actsrc, int actdest) {
        if (isPreysTurn == false) {
            Debug.Log("Going deep, details:" + src + " " + actsrc + " " + actdest + " ");
            Movement m = Position[src].GetComponent<Movement>();
            foreach (MultiDimensionalInt i in m.twoHop) {
                int x = i.intArray[0];
                int y = i.intArray[1];
                if (Position[x].transform.childCount > 0 && Position[x].transform.GetChild(0).CompareTag("Prey") && Position[y].transform.childCount == 0) {
                    yield return StartCoroutine(PerformAction("Predator", actsrc, actdest));
                    yield break;
                }
            }
        }
    }

    IEnumerator TigerActionOneHop(int src, int actsrc, int actdest) {
        if (isPreysTurn == false) {
            Movement m = Position[src].GetComponent<Movement>();
            foreach (int i in m.oneHop) {
                if (Position[i].transform.childCount == 0) {
                    yield return StartCoroutine(TigerActionTwoHop(i, actsrc, actdest));
                }
            }
        }
    }

    /// <summary>
    /// Replays a human move: it selects the source, pauses so the highlight shows, animates, then
    /// places.
    /// </summary>
    IEnumerator PerformAction(string obj, int src, int dest) {
        if (Position[src].transform.childCount > 0) {
            pressedPosition = src;
            Select(obj);
            yield return new WaitForSeconds(0.2f);
            UnHighLightSelectedObject();
            yield return StartCoroutine(MoveToPosition(Position[src].transform.GetChild(0), Position[dest].transform.position, animationSpeed));
            pressedPosition = dest;
            PlaceSelectedObject(dest);
            yield break;
        }
        // With an empty source nothing moves and the turn does not flip, so callers see the move
        // as not made.
        Debug.Log("I did not execute " + src + " " + dest);
    }


    /* Goat Methods */
    private void DynamicPlacement() {
        // Priority order: back up a threatened goat, then a random spot with no adjacent tiger,
        // then the first safe spot by index, then any empty spot.
        if (BackUpPlacement()) {
            return;
        }

        if (RandomSafePlacement()) {
            return;
        }

        if (OrderedSafePlacement()) {
            return;
        }

        RandomPlacement();
    }

    private void RandomPlacement() {
        while (isPreysTurn) {
            // Integer Random.Range excludes the upper bound, so spots 0 to 22 are drawn.
            int pos = Random.Range(0, 23);
            if (Position[pos].transform.childCount == 0) {
                pressedPosition = pos;
                SpawnPrey();
            }
        }
    }

    private bool OrderedSafePlacement() {
        for (int i = 0; i < 23; i++) {
            if (isPositionSafeForPrey(i) && Position[i].transform.childCount == 0) {
                pressedPosition = i;
                SpawnPrey();
                return true;
            }
        }
        return false;
    }

    private bool BackUpPlacement() {
        foreach (GameObject p in preys) {
            // For a goat that can be jumped, a new goat goes onto the landing spot if that spot is
            // itself safe.
            int preyPosition = int.Parse(p.transform.parent.name.Remove(0, 9));
            if (isPositionSafeForPrey(preyPosition) == false) {
                GameObject dangerousPosition = ReturnDangerousPosition(preyPosition);
                int spotToBeFilled = int.Parse(dangerousPosition.name.Remove(0, 9));
                if (isPositionSafeForPrey(spotToBeFilled) && Position[spotToBeFilled].transform.childCount == 0) {
                    pressedPosition = spotToBeFilled;
                    SpawnPrey();
                    return true;
                }
            }
        }
        return false;
    }

    private bool RandomSafePlacement() {
        int randPos;
        int breakToAvoidInfLoop = 0;
        // Capped at 20 random tries so the next fallback runs.
        while (breakToAvoidInfLoop++ < 20) {
            randPos = Random.Range(0, 23);
            if (Position[randPos].transform.childCount == 0 && HasNearByPredators(randPos) == false) {
                pressedPosition = randPos;
                SpawnPrey();
                return true;
            }
        }
        return false;
    }

    IEnumerator GoatAction() {
        // Placement is synchronous, with no animation or pause.
        if (placedPreys < 15) {
            DynamicPlacement();
        } else {
            if (difficulty == 3) {
                yield return StartCoroutine(GoatHardDifficulty());
            }
            if (difficulty == 1) {
                yield return StartCoroutine(MoveRandomly());
            }
            if (difficulty == 2) {
                float probability = Random.Range(0f, 1f);
                // At difficulty 2 the hard strategy runs 70% of the time.
                if (probability < 0.7f) {
                    yield return StartCoroutine(GoatHardDifficulty());
                } else {
                    yield return StartCoroutine(MoveRandomly());
                }
            }
        }
        yield return null;
    }

    IEnumerator GoatHardDifficulty() {
        // Steps in order: rescue threatened goats, then close in on tigers, then move at random;
        // each step is skipped once the turn has flipped.
        yield return StartCoroutine(isPreyInGraveDanger());
        if (isPreysTurn == false) {
            yield break;
        }
        yield return StartCoroutine(MoveTowardsTigerSafely());
        if (isPreysTurn == false) {
            yield break;
        }
        yield return StartCoroutine(MoveRandomly());
    }

    IEnumerator MoveRandomly() {
        while (isPreysTurn == true) {
            // One random goat and neighbour are tried per frame until an empty neighbour is found.
            int randomPrey = Random.Range(0, preys.Count);
            Movement m = preys[randomPrey].transform.parent.GetComponent<Movement>();
            int randomMove = Random.Range(0, m.oneHop.Length);
            if (Position[m.oneHop[randomMove]].transform.childCount == 0) {
                Debug.Log("Random Move");
                yield return StartCoroutine(PerformAction("Prey", int.Parse(preys[randomPrey].transform.parent.name.Remove(0, 9)), m.oneHop[randomMove]));
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Example: a goat at 5 moving to 9 is unsafe if some tiger's jumps include (9, 5), landing in
    /// the spot being vacated. This is checked only when 9 has a neighbouring tiger.
    /// </summary>
    private bool IsMoveActuallySafe(int currentPos, int futurePos) {
        if (HasNearByPredators(futurePos) == true) {
            foreach (GameObject p in predators) {
                Movement m = p.transform.parent.GetComponent<Movement>();
                if (m != null) {
                    int x, y;
                    foreach (MultiDimensionalInt i in m.twoHop) {
                        x = i.intArray[0];
                        y = i.intArray[1];
                        if (x == futurePos && y == currentPos) {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    IEnumerator MoveTowardsTigerSafely() {
        int count = 0;
        // Ten random goats are tried; if none qualifies, no move is made here.
        while (count++ < 10) {
            int randomPrey = Random.Range(0, preys.Count);
            Movement m = preys[randomPrey].transform.parent.GetComponent<Movement>();
            foreach (int i in m.oneHop) {
                // First choice is a safe, empty neighbour that touches a tiger, which helps hem
                // tigers in.
                if (isPositionSafeForPrey(i) == true && Position[i].transform.childCount == 0 && HasNearByPredators(i) == true && IsMoveActuallySafe(int.Parse(preys[randomPrey].transform.parent.name.Remove(0, 9)), i) == true) {
                    yield return StartCoroutine(PerformAction("Prey", int.Parse(preys[randomPrey].transform.parent.name.Remove(0, 9)), i));
                    yield break;
                }
                // Second choice is an empty, tiger-free neighbour with a neighbour touching a
                // tiger, approaching from one step back.
                if (Position[i].transform.childCount == 0 && HasNearByPredators(i) == false) {
                    Movement n = Position[i].GetComponent<Movement>();
                    foreach (int j in n.oneHop) {
                        if (HasNearByPredators(j) == true) {
                            yield return StartCoroutine(PerformAction("Prey", int.Parse(preys[randomPrey].transform.parent.name.Remove(0, 9)), i));
                            yield break;
                        }
                    }
                }
            }
        }
    }

    IEnumerator BackUpOrMoveBack(GameObject preyPos) {
        // The argument is the goat's spot, not the goat itself.
        int preyPosition = int.Parse(preyPos.name.Remove(0, 9));
        GameObject dangerousPosition = ReturnDangerousPosition(preyPosition);
        int spotToBeFilled = int.Parse(dangerousPosition.name.Remove(0, 9));
        Debug.Log("Fill spot : " + dangerousPosition);
        if (isPositionSafeForPrey(spotToBeFilled)) {
            yield return StartCoroutine(BackUp(preyPos, dangerousPosition));
            if (isPreysTurn == false) {
                yield break;
            }
            // If no other goat backed up, the threatened goat itself moves onto the landing spot.
            if (IsMoveActuallySafe(preyPosition, spotToBeFilled) == true) {
                yield return StartCoroutine(PerformAction("Prey", preyPosition, spotToBeFilled));
            }
        } else {
            yield return StartCoroutine(MoveToSafeAdjacentPosition(preyPosition));
        }
    }

    IEnumerator MoveToSafeAdjacentPosition(int i) {
        Debug.Log("Move to adj position for " + i + " called");
        // PerformAction does nothing once the source is empty, so only the first qualifying
        // neighbour receives the goat.
        foreach (int x in Position[i].GetComponent<Movement>().oneHop) {
            if (Position[x].transform.childCount == 0 && isPositionSafeForPrey(x) == true && IsMoveActuallySafe(i, x) == true) {
                yield return StartCoroutine(PerformAction("Prey", i, x));
                Debug.Log("Safe Position Found at " + x);
            }
        }
    }

    IEnumerator BackUp(GameObject preyPos, GameObject dangerousPosition) {
        Debug.Log("Backup for " + preyPos + " " + dangerousPosition);
        int spotToBeFilled = int.Parse(dangerousPosition.name.Remove(0, 9));
        if (isPositionSafeForPrey(spotToBeFilled) == true) {
            foreach (GameObject g in preys) {
                // The threatened goat is skipped; only another goat can cover its landing spot.
                if (g == preyPos.transform.GetChild(0).gameObject) {
                    continue;
                }
                Movement m = g.transform.parent.GetComponent<Movement>();
                foreach (int i in m.oneHop) {
                    if (i == spotToBeFilled && IsMoveActuallySafe(int.Parse(g.transform.parent.name.Remove(0, 9)), spotToBeFilled) == true) {
                        yield return StartCoroutine(PerformAction("Prey", int.Parse(g.transform.parent.name.Remove(0, 9)), spotToBeFilled));
                        Debug.Log("Backup successful at " + spotToBeFilled);
                        yield break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Also works on empty spots, judging a goat placed there. A spot is unsafe only if a tiger is
    /// adjacent and some tiger's jump over it lands on an empty spot.
    /// </summary>
    private bool isPositionSafeForPrey(int i) {
        Movement m = Position[i].GetComponent<Movement>();
        foreach (int j in m.oneHop) {
            if (Position[j].transform.childCount > 0 && Position[j].transform.GetChild(0).CompareTag("Predator")) {
                Debug.Log("Tiger detected at " + j + ", but is it dangerous?");
                if (ReturnDangerousPosition(i) != null) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first empty landing spot of any tiger jump over the given spot, or null.
    /// </summary>
    private GameObject ReturnDangerousPosition(int preyPosition) {
        foreach (GameObject p in predators) {
            Movement m = p.transform.parent.GetComponent<Movement>();
            if (m != null) {
                int x, y;
                foreach (MultiDimensionalInt i in m.twoHop) {
                    x = i.intArray[0];
                    y = i.intArray[1];
                    if (x == preyPosition && Position[y].transform.childCount == 0) {
                        return Position[y];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For each goat, adjacent tigers able to jump it are counted. More than one means it flees;
    /// exactly one means backing up or stepping away.
    /// </summary>
    IEnumerator isPreyInGraveDanger() {
        foreach (GameObject g in preys) {
            Movement m = g.transform.parent.gameObject.GetComponent<Movement>();
            int countOfTigers = 0;
            foreach (int i in m.oneHop) {
                if (Position[i].transform.childCount > 0 && Position[i].transform.GetChild(0).CompareTag("Predator") && IsPreyInDanger(g.transform.parent.gameObject, Position[i]) == true) {
                    countOfTigers++;
                }
            }
            if (countOfTigers > 1) {
                Debug.Log("Grave danger for " + g.transform.parent.name);
                yield return StartCoroutine(SafeMovePrey(g));
                if (isPreysTurn == false) {
                    break;
                }
            }
            if (countOfTigers == 1) {
                Debug.Log("Danger from one tiger " + g.transform.parent.name);
                yield return StartCoroutine(BackUpOrMoveBack(g.transform.parent.gameObject));
                if (isPreysTurn == false) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Flees to the first empty neighbour with no tiger beside it; if there is none, nothing moves.
    /// </summary>
    IEnumerator SafeMovePrey(GameObject x) {
        Movement m = x.transform.parent.GetComponent<Movement>();
        foreach (int i in m.oneHop) {
            if (Position[i].transform.childCount == 0 && HasNearByPredators(i) == false) {
                int src = int.Parse(x.transform.parent.name.Remove(0, 9));
                yield return StartCoroutine(PerformAction("Prey", src, i));
                yield break;
            }
        }
    }

    private bool HasNearByPredators(int i) {
        foreach (int p in Position[i].GetComponent<Movement>().oneHop) {
            if (Position[p].transform.childCount > 0 && Position[p].transform.GetChild(0).CompareTag("Predator")) {
                return true;
            }
        }
        Debug.Log("No Predators near " + i);
        return false;
    }

    private bool IsPreyInDanger(GameObject prey, GameObject predator) {
        Debug.Log("Danger check for " + prey + " " + predator);
        // Both arguments are spot objects; the prey index comes from the goat spot's name.
        Movement m = predator.GetComponent<Movement>();
        int preyPosition = int.Parse(prey.name.Remove(0, 9));
        if (m != null) {
            int x, y;
            foreach (MultiDimensionalInt i in m.twoHop) {
                x = i.intArray[0];
                y = i.intArray[1];
                if (x == preyPosition && Position[y].transform.childCount == 0) {
                    Debug.Log("Danger detected for " + prey + "from " + predator);
                    return true;
                }
            }
        }
        Debug.Log("No Danger detected for " + prey + "from " + predator);
        return false;
    }
}
