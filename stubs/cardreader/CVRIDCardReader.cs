// Stand-in for the CVR ID-card reader's driver class (NE.CardReadWriter.CVRIDCardReader): no device,
// it reads the ID card from the card file that PEIS_CARD_FILE names, the file the native stand-in
// (cardreader.c) reads: "key=value" lines; the ID card uses name, sex (1 male, 2 female), birth
// (yyyyMMdd), address and id. No file, or one without id: no card on the reader. Like the driver, a read
// card leaves the holder's photo as zp.bmp in the working folder (here a blank one).
using System;
using System.Collections.Generic;
using System.IO;

namespace NE.CardReadWriter
{
    public class CVRIDCardReader : IIDCardReader
    {
        /// <summary>
        /// 无卡时的提示
        /// </summary>
        public const string NoCard = "读卡失败:未检测到卡片";

        public string Msg { get; private set; }

        public bool Init()
        {
            Msg = null;
            return true;
        }

        public IDCardInfo ReadCard()
        {
            var path = Environment.GetEnvironmentVariable("PEIS_CARD_FILE");
            var card = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var index = line.IndexOf('=');
                    if (index > 0)
                    {
                        card[line.Substring(0, index)] = line.Substring(index + 1);
                    }
                }
            }
            if (!card.TryGetValue("id", out var id) || id.Length == 0)
            {
                Msg = NoCard;
                return new IDCardInfo();
            }
            Msg = null;
            File.WriteAllBytes(Path.Combine(Environment.CurrentDirectory, PhotoFile), BlankPhoto());
            card.TryGetValue("sex", out var sex);
            return new IDCardInfo
            {
                readSuccess = true,
                cardID = id,
                name = card.GetValueOrDefault("name"),
                sex = int.TryParse(sex, out var value) ? value : 0,
                birthday = card.GetValueOrDefault("birth"),
                address = card.GetValueOrDefault("address")
            };
        }

        public void CloseComm()
        {
        }

        /// <summary>
        /// 证件照的文件名（读卡后写在工作目录）
        /// </summary>
        public const string PhotoFile = "zp.bmp";

        /// <summary>
        /// 一像素的白色 24 位 BMP
        /// </summary>
        private static byte[] BlankPhoto()
        {
            var bmp = new byte[58];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(1).CopyTo(bmp, 18);
            BitConverter.GetBytes(1).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            BitConverter.GetBytes(4).CopyTo(bmp, 34);
            bmp[54] = bmp[55] = bmp[56] = 0xFF;
            return bmp;
        }
    }
}
