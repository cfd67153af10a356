/// <summary>
/// Holds one current state of a value type. When SetState receives a different value, it stores
/// that value and then calls the overridable onStateChange hook before the optional mainObserver,
/// passing both the old and the new state.
/// </summary>
public class AyStateMachine<T> where T : struct {

  public delegate void Observer(T oldState, T newState);

  private T curState;
  public Observer mainObserver;

  public AyStateMachine(T firstState) {
    mainObserver = null;
    curState = firstState;
  }

  public T GetState() {
    return curState;
  }

  public void SetState(T newState) {
    if (newState.Equals(curState))
      return;

    T oldState = curState;
    curState = newState;
    onStateChange(oldState, curState);

    if (mainObserver != null)
      mainObserver(oldState, curState);
  }

  protected virtual void onStateChange(T oldState, T newState) {}
}
