/// <summary>
/// Names five samurai states: idle, run, jump, attack1 and death.
/// </summary>
public enum SamuraiStates {
    idle, 
    run,
    jump,
    attack1,
    death
}
