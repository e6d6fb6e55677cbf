using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameState : MonoBehaviour
{
	public enum State
	{
		InMenu,
		InGame,
        FinisBoard,
		Tutorial,
		Tutorial_Menu,
		LoadingScene
	}
	/// <summary>
	/// Inspector value, applied only in Awake. Later reads do not follow the active state, which
	/// lives in _activeState.
	/// </summary>
	public State state = State.InGame;
    public delegate void OnStateChanged(State state);
    public static OnStateChanged onStateChanged;

    /// <summary>
    /// Starts as InGame. A first scene whose component also says InGame therefore raises no
    /// onStateChanged, because SetState ignores repeats.
    /// </summary>
    private static State _activeState = State.InGame;
    /// <summary>
    /// Logs and notifies only on a real change. force re-notifies the current state:
    /// SetState(InMenu, true) while already InMenu still invokes the listeners.
    /// </summary>
    static void SetState(State newState, bool force = false)
    {
        if (newState == _activeState && !force)
            return;

		Core.Debug.LogGameStates(string.Format("GameState change from: {0} to: {1}", _activeState,newState));
        _activeState = newState;
        onStateChanged?.Invoke(_activeState);
    }

	public static State activeState { get { return _activeState; } }
    public static bool AnyIngameState()
    {
        // Tutorial counts as in-game here; Tutorial_Menu does not.
        return (_activeState == State.InGame || _activeState == State.Tutorial);
    }
    public static bool AnyTutorialState()
    {
        return (_activeState == State.Tutorial || _activeState == State.Tutorial_Menu);
    }
    public static bool AnyMenuState()
    {
        return (_activeState == State.InMenu);
    }
	public static bool IsFinishBoardState()
	{
		return (_activeState == State.FinisBoard);
	}

    void Awake()
	{
        // OnStartGame already sets InGame, so the SetState(state) that follows is then a repeat
        // and returns early.
        if (state == State.InGame) OnStartGame();
        SetState(state);
	}
    
    public static void FinishThisGame()
    {
        // Reset before the state change, so onStateChanged listeners reacting to FinisBoard read
        // false.
        isFinishBoardClosing = false;
        SetState(State.FinisBoard);
        StatisticCtrl.OnFinishGame();
    }
    public static void OnLaunchFrontend() { SetState(State.InMenu); }
    public static void OnStartGame() { SetState(State.InGame); }
    public static void OnLoadingScene() { SetState(State.LoadingScene); }
    public static void OnLeaveGame(bool force = false) { SetState(State.InMenu, force); }
    public static void OnTutorial() { SetState(State.Tutorial); }
    public static void OnTutorFrontend() { SetState(State.Tutorial_Menu); }

    private static bool _aplicationQuit;
    public static bool aplicatiIsonQuit { get { return _aplicationQuit; } }

    private void OnApplicationQuit()
    {
        // Static and not cleared in this code, so it stays true for the rest of the process.
        _aplicationQuit = true;
    }

    private static bool isFinishBoardClosing;
    public static bool IsFinishBoardClosing
    {
        get { return isFinishBoardClosing; }
        set { isFinishBoardClosing = value; }
    }
}
