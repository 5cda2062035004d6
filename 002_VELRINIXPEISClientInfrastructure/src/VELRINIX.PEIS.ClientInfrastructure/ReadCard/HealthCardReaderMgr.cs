/*
 * Maps an area key to a card reader and passes the hospital key as DepartID. FJYKTCardReadWriter
 * and YKTZPSCardReadWriter send that value to the native card calls as the department id.
 */
namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    /*读卡器管理*/
    public class HealthCardReaderMgr
    {
        public static ICardNumberReader CreateCardReader(string areaKey, string hospitalKey)
        {
            ICardNumberReader reader = null;
            // Keys are compared exactly and are case-sensitive.
            switch (areaKey)
            {
                case "厦门ykt":
                    reader = new NE.CardReadWriter.Implement.XMYKTCardReadWriter()
                    {
                        DepartID = hospitalKey
                    };
                    break;
                case "厦门174":
                    reader = new NE.CardReadWriter.Implement.XMYKTCardReadWriter_174()
                    {
                        DepartID = hospitalKey
                    };
                    break;
                case "漳州ykt":
                    reader = new NE.CardReadWriter.Implement.FJYKTCardReadWriter()
                    {
                        DepartID = hospitalKey
                    };
                    break;
                case "漳浦ykt":
                    reader = new ZP.YKT.YKTZPCardReadWriter()
                    {
                        DepartID = hospitalKey
                    };
                    break;
                case "漳平ykt":
                    reader = new NE.CardReadWriter.Implement.YKTZPSCardReadWriter()
                    {
                        DepartID = hospitalKey
                    };
                    break;
            }
            // An unmatched or null area key matches no case, so null is returned and callers must
            // check for it.
            return reader;
        }
        
    }
}
