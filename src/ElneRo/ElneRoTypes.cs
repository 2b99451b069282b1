/*
 * Declares the IInitial and IReset contracts and MessageType, whose implicit values run from
 * Confirm 0 to GotoGuild 12.
 */
namespace ElneRo
{
    public interface IInitial
    {
        /// <summary>
        /// Because the parameter uses params, a call with no arguments passes an empty array.
        /// </summary>
        void Initial(params object[] data);
    }

    public interface IReset
    {
        void Reset();
    }

    public enum MessageType
    {
        Confirm,
        ExitGame,
        RestartGame,
        GotoBuyQuartz,
        GotoBuyGold,
        ExitGameplay,
        Custom,
        BackPanel,
        Update,
        RetryApi,
        AssetUpdate,
        GotoGameLobby,
        GotoGuild,
    }
}
