// Stand-in for the EZ GUI library: the pointer event given to input delegates, and the input delegate type.

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }

    public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
