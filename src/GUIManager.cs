using UnityEngine;
using RL;

/// <summary>
/// The game's screens: the main menu, the widgets that the scripts write to, and the game-over and
/// rescued screens. Return on the main menu starts the game.
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
    #region Fields

    public InventoryUI InventoryUi;
    public ScuAbilitiesUI ScuAbilitiesUi;
    public UILabel ScuBaseAbilitiesUi; // Lists the SCU's abilities by key
    public StationEquipmentUI StationEquipmentUi;
    public UILabel lookAtUi;
    public TurnGUI TurnUI;

    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel mainMenu;
    [SerializeField]
    private UILabel gameOverScreen;
    [SerializeField]
    private UILabel rescuedScreen;

    public delegate void OnEarlyStartGameDelegate();

    /// <summary>
    /// Invoked once, when Return leaves the main menu.
    /// </summary>
    public OnEarlyStartGameDelegate OnEarlyStartGame;

    private bool isMainMenu = true;
    private bool isGameOver;

    #endregion

    #region Properties

    /// <summary>
    /// The room's name, or "In a Corridor".
    /// </summary>
    public string Title
    {
        get { return title.text; }
        set { title.text = value; }
    }

    public GameObject Station { get; set; }

    public bool IsAbilityMenuActive { get; set; }

    public bool IsMainMenu
    {
        get { return isMainMenu; }
    }

    /// <summary>
    /// True once the player died or was rescued.
    /// </summary>
    public bool IsGameOver
    {
        get { return isGameOver; }
    }

    #endregion

    #region Methods

    public void AddAbilityToScuBaseAbilitiesText(string text)
    {
        ScuBaseAbilitiesUi.text += "\n" + text;
    }

    public void gameOver()
    {
        gameOverScreen.gameObject.SetActive(true);
        isGameOver = true;
    }

    public void gameWon()
    {
        rescuedScreen.gameObject.SetActive(true);
        isGameOver = true;
    }

    void Start()
    {
        mainMenu.gameObject.SetActive(true);
        gameOverScreen.gameObject.SetActive(false);
        rescuedScreen.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isMainMenu && Input.GetKeyDown(KeyCode.Return))
        {
            isMainMenu = false;
            mainMenu.gameObject.SetActive(false);

            if (OnEarlyStartGame != null)
                OnEarlyStartGame();
        }
    }

    #endregion
}
