/*
 * Where a cannon tower's shot in a shooting pattern goes. BonusLevelCannonsShooter aims each
 * type at the target the scene gives it in fixedTrajectoryTargets; a type with no target there
 * is aimed at the dragon. TO_PLAYER is the default of a new shot.
 */
public enum TrajectroyType
{
    TO_PLAYER,
    UP,
    STRAIGHT,
    DOWN
}
