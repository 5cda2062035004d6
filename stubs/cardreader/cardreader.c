/*
 * Stand-in for the card-reader devices' native libraries that the project's readers load through
 * DllImport: fzyktclient.dll, YKTClient.dll, ICK_ReadCard.dll, IC_readcard.dll, IC_read.dll,
 * ZoeEncrypt.dll and ylz-certificate.dll. No device: this one source is built for Linux under each
 * of those names (CardReader.csproj) and answers from the card file that PEIS_CARD_FILE names,
 * "key=value" lines in UTF-8:
 *   number cardtype idtype id name sex birth address telephone company issuedept issuedate
 * A missing file (or one without number) is a device with no card: each reading function returns
 * the readers' failure code (-1) and the message NO_CARD.
 * Strings go out as the readers take them: StringBuilder/string in UTF-8 (.NET's "ANSI" on Linux),
 * "ref byte" 255-byte buffers in GB2312.
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NO_CARD "读卡失败:未检测到卡片"
#define MEMORY_SIZE 256
#define NUMBER_OFFSET 32

static char text[4096];
static const char *keys[32];
static const char *values[32];
static int count;
static char answer[2048];

static const char *get(const char *key)
{
    for (int i = 0; i < count; i++)
    {
        if (strcmp(keys[i], key) == 0)
        {
            return values[i];
        }
    }
    return "";
}

/* Reads the card file; 0 when a card (a file with a number) is on the reader. */
static int load_card(void)
{
    const char *path = getenv("PEIS_CARD_FILE");
    FILE *file = path ? fopen(path, "r") : NULL;
    count = 0;
    if (file == NULL)
    {
        return -1;
    }
    size_t length = fread(text, 1, sizeof text - 1, file);
    fclose(file);
    text[length] = '\0';
    for (char *line = strtok(text, "\r\n"); line != NULL && count < 32; line = strtok(NULL, "\r\n"))
    {
        char *equals = strchr(line, '=');
        if (equals != NULL)
        {
            *equals = '\0';
            keys[count] = line;
            values[count++] = equals + 1;
        }
    }
    return *get("number") ? 0 : -1;
}

static int no_card(char *errmsg)
{
    if (errmsg != NULL)
    {
        strcpy(errmsg, NO_CARD);
    }
    return -1;
}

static void put(char *out, const char *key)
{
    strcpy(out, get(key));
}

/* Into a 255-byte buffer, in GB2312. */
static void put_gb(char *out, const char *key)
{
    char *in = (char *)get(key);
    char *to = out;
    size_t in_left = strlen(in);
    size_t out_left = 254;
    iconv_t cd = iconv_open("GB2312", "UTF-8");
    if (cd == (iconv_t)-1 || iconv(cd, &in, &in_left, &to, &out_left) == (size_t)-1)
    {
        strncpy(out, get(key), 254);
    }
    else
    {
        *to = '\0';
    }
    if (cd != (iconv_t)-1)
    {
        iconv_close(cd);
    }
}

/* The card's IC memory (4442/4428): the number at NUMBER_OFFSET, zeros elsewhere. */
static int read_memory(int offset, int length, char *data, char *errmsg)
{
    char memory[MEMORY_SIZE] = { 0 };
    if (load_card() != 0 || offset < 0 || length < 0 || offset + length > MEMORY_SIZE)
    {
        return no_card(errmsg);
    }
    strncpy(memory + NUMBER_OFFSET, get("number"), 16);
    memcpy(data, memory + offset, length);
    return 0;
}

/* ---- fzyktclient.dll ---- */

int ykt_opendevice(int devicetype, int com, int baud, const char *region, char *warnmsg, char *errmsg)
{
    return load_card() == 0 ? 0 : no_card(errmsg);
}

int ykt_closedevice(char *warnmsg, char *errmsg)
{
    return 0;
}

int ykt_readopencardno_local(char *region, char *deptid, char *deptkey, char *cardtype, char *cardno,
    char *warnmsg, char *errmsg)
{
    if (load_card() != 0)
    {
        return no_card(errmsg);
    }
    put(cardtype, "cardtype");
    put(cardno, "number");
    return 0;
}

int ykt_readopencard4428_local(int offset, int length, char *data, char *warnmsg, char *errmsg)
{
    return read_memory(offset, length, data, errmsg);
}

int ykt_readopencard4442_local(int offset, int length, char *data, char *warnmsg, char *errmsg)
{
    return read_memory(offset, length, data, errmsg);
}

/*
 * FZReadCardInfo declares this entry point with 10 arguments; it calls it and ykt_readopencard4442_local
 * only when ykt_readopencardinfo_local gave no number after
 * ykt_opendevice succeeded, which does not happen here (a card always has a number): the 17-argument
 * form below is the one that runs.
 */
int ykt_readmagicopencard_local(const char *region, const char *deptid, char *deptpass, char *issuedeptid,
    char *issuedate, char *cardtype, char *cardno, char *idtype, char *id, char *name, char *sex, char *birth,
    char *company, char *address, char *telephone, char *warnmsg, char *errmsg)
{
    if (load_card() != 0)
    {
        return no_card(errmsg);
    }
    put(issuedeptid, "issuedept");
    put(issuedate, "issuedate");
    put(cardtype, "cardtype");
    put(cardno, "number");
    put(idtype, "idtype");
    put(id, "id");
    put(name, "name");
    put(sex, "sex");
    put(birth, "birth");
    put(company, "company");
    put(address, "address");
    put(telephone, "telephone");
    return 0;
}

/* Magnetic stripe: the number on track 2. */
int ykt_readmagicextendopencard_local(char *region, char *deptid, char *deptpass, int delay,
    char *track1, char *track1len, char *track2, char *track2len, char *track3, char *track3len,
    char *warnmsg, char *errmsg)
{
    if (load_card() != 0)
    {
        return no_card(errmsg);
    }
    track1[0] = track3[0] = '\0';
    strcpy(track1len, "0");
    strcpy(track3len, "0");
    put(track2, "number");
    sprintf(track2len, "%d", (int)strlen(track2));
    return 0;
}

int ykt_readopencardinfo_local(const char *region, const char *deptid, const char *deptkey, char *issuedeptid,
    char *issuedate, char *cardtype, char *cardno, char *idtype, char *id, char *name, char *sex, char *birth,
    char *company, char *address, char *telephone, char *warnmsg, char *errmsg)
{
    if (load_card() != 0)
    {
        return no_card(errmsg);
    }
    put_gb(issuedeptid, "issuedept");
    put_gb(issuedate, "issuedate");
    put_gb(cardtype, "cardtype");
    put_gb(cardno, "number");
    put_gb(idtype, "idtype");
    put_gb(id, "id");
    put_gb(name, "name");
    put_gb(sex, "sex");
    put_gb(birth, "birth");
    put_gb(company, "company");
    put_gb(address, "address");
    put_gb(telephone, "telephone");
    return 0;
}

/* ---- YKTClient.dll ---- */

int ykt_opencard(int devicetype, int com, int baud, const char *region, char *errmsg)
{
    return load_card() == 0 ? 0 : no_card(errmsg);
}

int ykt_closecard(char *errmsg)
{
    return 0;
}

int ykt_readopencardno(const char *region, const char *deptid, char *deptpass, char *cardno, char *cardtype,
    char *errmsg)
{
    return ykt_readopencardno_local(NULL, NULL, NULL, cardtype, cardno, NULL, errmsg);
}

int ykt_readcardno(int devicetype, int com, int baud, const char *region, const char *deptid, char *deptpass,
    char *cardno, char *cardtype, char *errmsg)
{
    return ykt_readopencardno_local(NULL, NULL, NULL, cardtype, cardno, NULL, errmsg);
}

int ykt_readopencardinfo(const char *region, const char *deptid, char *deptpass, char *issuedeptid,
    char *issuedate, char *cardtype, char *cardno, char *idtype, char *id, char *name, char *sex, char *birth,
    char *address, char *telephone, char *errmsg)
{
    char company[256];
    return ykt_readmagicopencard_local(region, deptid, deptpass, issuedeptid, issuedate, cardtype, cardno, idtype,
        id, name, sex, birth, company, address, telephone, NULL, errmsg);
}

int ykt_readcardinfo(int devicetype, int com, int baud, const char *region, const char *deptid,
    const char *deptpass, char *issuedeptid, char *issuedate, char *cardtype, char *cardno, char *idtype,
    char *id, char *name, char *sex, char *birth, char *address, char *telephone, char *errmsg)
{
    char company[256];
    return ykt_readopencardinfo_local(region, deptid, deptpass, issuedeptid, issuedate, cardtype, cardno, idtype,
        id, name, sex, birth, company, address, telephone, NULL, errmsg);
}

/* Writes a temporary card: the card file gets the given fields. */
int ykt_writeopentemp(char *region, char *deptid, char *deptpass, char *issuedate, char *cardno, char *idtype,
    char *id, char *name, char *sex, char *birth, char *address, char *telephone, char *errmsg)
{
    const char *path = getenv("PEIS_CARD_FILE");
    FILE *file = path ? fopen(path, "w") : NULL;
    if (file == NULL)
    {
        return no_card(errmsg);
    }
    fprintf(file, "number=%s\nissuedate=%s\nidtype=%s\nid=%s\nname=%s\nsex=%s\nbirth=%s\naddress=%s\n"
        "telephone=%s\n", cardno, issuedate, idtype, id, name, sex, birth, address, telephone);
    fclose(file);
    return 0;
}

/* ---- ICK_ReadCard.dll, IC_readcard.dll, IC_read.dll, ZoeEncrypt.dll ---- */

int ICK_ReadCardNo(char **card)
{
    int result = load_card();
    snprintf(answer, sizeof answer, "%s", result == 0 ? get("number") : NO_CARD);
    *card = answer;
    return result;
}

char *IC_readcard(void)
{
    snprintf(answer, sizeof answer, "%s", load_card() == 0 ? get("number") : "-1");
    return answer;
}

/* The card number from the hex text of card memory: its first run of non-zero bytes. */
int ICReadCardNo(const char *data, char *cardno)
{
    int length = 0;
    unsigned int c;
    for (size_t i = 0; i + 1 < strlen(data) && length < 16; i += 2)
    {
        if (sscanf(data + i, "%2x", &c) == 1 && c != 0)
        {
            cardno[length++] = (char)c;
        }
        else if (length > 0)
        {
            break;
        }
    }
    cardno[length] = '\0';
    return length > 0 ? 0 : -1;
}

/* The stand-in's cards are not encrypted: the text comes back as it is. */
int zoedecrypt_key(const char *source, const char *key, char *dest)
{
    strcpy(dest, source);
    return 0;
}

/* ---- ylz-certificate.dll: the e-health card's code to the holder (JSON) ---- */

int EcTrans(const char *indata, char *outdata)
{
    if (load_card() != 0)
    {
        return no_card(outdata);
    }
    snprintf(outdata, 2048, "{\"flag\":\"1\",\"data\":{\"userName\":\"%s\",\"idNo\":\"%s\",\"idType\":\"%s\",\"aaz500\":\"%s\"}}",
        get("name"), get("id"), get("idtype"), get("number"));
    return 0;
}
