using System.Collections;


/// <summary>
/// A decision maker owned by an AI MonoBehaviour. Think() is its decision loop, run as a
/// coroutine by the owner (started again after each re-enable); StopThinking() makes the
/// running loop exit at its next step.
/// </summary>
public interface Brain
{
    IEnumerator Think();
    void StopThinking();
}
