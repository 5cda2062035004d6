namespace NE.CardReadWriter
{
    public class IDCardInfo
    {
    }
}
