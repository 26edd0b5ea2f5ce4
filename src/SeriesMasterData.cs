/// <summary>
/// Holds a SeriesId with its BonusApealPoint value; SetSeriesData assigns both properties in one
/// call.
/// </summary>
public class SeriesMasterData
{
    public int SeriesId
    {
        get;
        set;
    }

    public int BonusApealPoint
    {
        get;
        set;
    }

    public void SetSeriesData(int seriesId, int bonusAp)
    {
        this.SeriesId = seriesId;
        this.BonusApealPoint = bonusAp;
    }
}
