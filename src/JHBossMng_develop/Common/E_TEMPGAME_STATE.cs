// The steps of a JHMobMng wave game, in the order they come.
public enum E_TEMPGAME_STATE
{
    E_START,
    E_WAVE1,
    E_PROGRESS,
    E_STACK,
    E_END,
    E_VOID,
}
