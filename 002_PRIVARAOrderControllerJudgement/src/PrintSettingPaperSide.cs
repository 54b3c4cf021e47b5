namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// The paper side a preset prints on (PAPER_SIDE); FRONT leaves out the front print.
    /// </summary>
    public enum PrintSettingPaperSide
    {
        FRONT = 1,
    }

    /// <summary>
    /// Where a preset picks the paper from (PICK_MODE); FRONT leaves out the front print.
    /// </summary>
    public enum PrintSettingPickMode
    {
        FRONT = 1,
    }
}
