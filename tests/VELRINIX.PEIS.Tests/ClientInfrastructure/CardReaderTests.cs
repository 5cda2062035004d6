/*
 * Checks that each area's health-card reader from HealthCardReaderMgr, and the FZ and XM card-info
 * readers, return the fields written to a temporary key=value card file. The static constructor
 * points PEIS_CARD_FILE at that file once per class. The instance constructor rewrites the file
 * before every test, because xUnit builds a new instance per test, so the no-card test's deletion
 * never reaches the tests after it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using NE.CardReadWriter;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard.FZ;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard.XM;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientInfrastructure
{
    /// <summary>
    /// The project's readers read a card file through the card-reader stand-ins (stubs/cardreader).
    /// </summary>
    public class CardReaderTests
    {
        private const string Number = "350200123456";
        private const string Id = "350203198506010021";
        private const string Address = "福建省厦门市思明区";
        /// <summary>
        /// The process id in the name keeps separate test processes from sharing one card file.
        /// </summary>
        private static readonly string CardFile = Path.Combine(Path.GetTempPath(), $"peis-card-{Environment.ProcessId}.txt");

        [DllImport("libc.so.6", EntryPoint = "setenv")]
        private static extern int SetNativeEnvironment(string name, string value, int overwrite);

        static CardReaderTests()
        {
            // The native stand-in reads getenv, which Environment.SetEnvironmentVariable does not reach on Linux.
            SetNativeEnvironment("PEIS_CARD_FILE", CardFile, 1);
            // The managed copy is also set so that any code using
            // Environment.GetEnvironmentVariable sees the same path.
            Environment.SetEnvironmentVariable("PEIS_CARD_FILE", CardFile);
        }

        public CardReaderTests()
        {
            // Dates are written as yyyyMMdd; the readers are expected to parse them, so
            // birth=19850601 becomes 1 June 1985.
            File.WriteAllLines(CardFile, new[] { "number=" + Number, "cardtype=1", "idtype=01", "id=" + Id, "name=陈小红",
                "sex=2", "birth=19850601", "address=" + Address, "telephone=13800000000", "issuedept=0101", "issuedate=20200101" });
        }

        [Theory]
        [InlineData("厦门ykt")]
        [InlineData("厦门174")]
        [InlineData("漳州ykt")]
        [InlineData("漳浦ykt")]
        [InlineData("漳平ykt")]
        public void ReadCardNumber_GivesTheCardsNumber(string areaKey)
        {
            var reader = HealthCardReaderMgr.CreateCardReader(areaKey, "0101");

            Assert.Equal(Number, reader.ReadCardNumber());
            // A null Message is what a successful read leaves behind.
            Assert.Null(reader.Message);
        }

        [Theory]
        [InlineData("厦门ykt")]
        [InlineData("厦门174")]
        [InlineData("漳州ykt")]
        public void ReadIDCardInfo_GivesTheHoldersFields(string areaKey)
        {
            var info = HealthCardReaderMgr.CreateCardReader(areaKey, "0101").ReadIDCardInfo();

            // Comparing one tuple reports every mismatched field in a single failure.
            Assert.Equal((Number, "1", "陈小红", "2", (DateTime?)new DateTime(1985, 6, 1), Address, "13800000000", (DateTime?)new DateTime(2020, 1, 1), "0101"),
                (info.CardNumber, info.CardType, info.Name, info.Sex, info.DateBirth, info.Address, info.Telephone, info.IssueDate, info.IssueDepartment));
        }

        [Theory]
        [InlineData(typeof(FZReadCardInfo), "0101")]
        [InlineData(typeof(FZReadCardInfo), "0109")]
        [InlineData(typeof(XMReadCardInfo), "0101")]
        public void DoReadCardInfo_FillsTheCardsFields(Type readerType, string deptId)
        {
            // Both reader types are handed the region "FZ"; only the department id varies.
            var card = new ReadCard { strRegion = "FZ", strDeptid = deptId };

            Assert.Equal(0, ((IReadCardInfo)Activator.CreateInstance(readerType)).DoReadCardInfo(card));
            // On success StrErrmsg is the empty string, whereas Message above is null.
            Assert.Equal(new[] { Number, "1", "01", Id, "陈小红", "2", "19850601", Address, "13800000000", "" },
                new[] { card.strCardno, card.strCardtype, card.strIdtype, card.strId, card.strName, card.strSex, card.strBirth, card.strAddress, card.strTelephone, card.StrErrmsg });
        }

        [Theory]
        [InlineData("厦门ykt", CVRIDCardReader.NoCard)]
        [InlineData("厦门174", CVRIDCardReader.NoCard)]
        [InlineData("漳州ykt", CVRIDCardReader.NoCard)]
        [InlineData("漳浦ykt", null)]
        [InlineData("漳平ykt", null)]
        public void NoCard_ReadersAnswerAsADeviceWithoutCard(string areaKey, string message)
        {
            // Without the file, the readers answer as if no card is inserted.
            File.Delete(CardFile);
            var reader = HealthCardReaderMgr.CreateCardReader(areaKey, "0101");
            var card = new ReadCard { strRegion = "FZ", strDeptid = "0101" };

            Assert.Null(reader.ReadCardNumber());
            // The 漳浦 and 漳平 readers leave Message null even without a card, while the others
            // report NoCard.
            Assert.Equal(message, reader.Message);
            // For the same missing card, FZReadCardInfo returns 1 and sets NoCard, while
            // XMReadCardInfo returns -1.
            Assert.Equal(1, new FZReadCardInfo().DoReadCardInfo(card));
            Assert.Equal(CVRIDCardReader.NoCard, card.StrErrmsg);
            Assert.Equal(-1, new XMReadCardInfo().DoReadCardInfo(card));
        }
    }
}
