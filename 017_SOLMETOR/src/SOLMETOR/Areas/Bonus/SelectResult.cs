namespace SOLMETOR.Areas.Bonus
{
    public enum SelectResult
    {
        None,
        Buy,
        Close
    }
}
