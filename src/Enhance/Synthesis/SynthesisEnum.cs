namespace Enhance.Synthesis
{
    /// <summary>
    /// プッシュ時に実行するイベントの型
    /// 実行できないときは戻り値にfalseを入れてください
    /// true, falseは実行の可否情報になります
    /// </summary>
    public delegate bool PushEvent(int itemId, bool isSelect);
}
