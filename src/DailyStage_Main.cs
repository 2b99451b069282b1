/// <summary>
/// The daily stages screen: like the stage screen, a new-unit reveal over it holds its story events
/// back until it ends.
/// </summary>
public class DailyStage_Main : Stage_Main
{
}
