/*
 * A fixed lookup table maps 32-bit resource type codes, as read from package index entries, to
 * four-character tags, and the members around it query that table in both directions. LoadTag
 * turns one code into its tag and falls back when the code is unknown. Get and THUM go the other
 * way and collect every code that carries a given tag. CASP and CWAL return single codes that also
 * appear as keys in the table. All members are static and read the one shared dictionary, so
 * nothing has to be created or initialised before use.
 */
using System.Collections.Generic;
using System.Linq;

namespace PribeTo.SimsMods
{
    /// <summary>
    /// Holds no instance state; every member is static and works on Tags.
    /// </summary>
    public class PackageTags
    {
        /// <summary>
        /// Keys must be unique: the collection initializer calls Add for each pair, so a repeated
        /// key would throw while the type is first initialised and leave every member of the class
        /// unusable. Values repeat freely, for example many codes share "THUM", "_XML", "SNAP",
        /// "ICON" or "_AUD", which is why the reverse lookups return collections rather than one
        /// code. The entries are not in strict ascending key order, which does not matter because
        /// lookup is by hash. The field is public and writable, so adding or replacing entries at
        /// runtime changes what LoadTag, Get and THUM return everywhere.
        /// </summary>
        public static Dictionary<uint, string> Tags = new Dictionary<uint, string> {
                             { 0x00AE6C67, "BONE" },
                             { 0x00B2D882, "_IMG" },
                             { 0x00B552EA, "_SPT" },
                             { 0x010077BB, "_AUD" },
                             { 0x010077C4, "_AUD" },
                             { 0x010077CA, "_AUD" },
                             { 0x015A1849, "GEOM" },
                             { 0x0166038C, "_KEY" },
                             { 0x01661233, "MODL" },
                             { 0x0175E5CD, "SCPT" },
                             { 0x0181B0D2, "_AUD" },
                             { 0x01A527DB, "_AUD" },
                             { 0x01D0E75D, "MATD" },
                             { 0x01D10F34, "MLOD" },
                             { 0x01EEF63A, "_AUD" },
                             { 0x02019972, "MTST" },
                             { 0x021D7E8C, "SPT2" },
                             { 0x022B756C, "WRDH" },
                             { 0x024A0E52, "CNFG" },
                             { 0x025C90A6, "_CSS" },
                             { 0x025C95B6, "LAYO" },
                             { 0x025ED6F4, "SIMO" },
                             { 0x029E333B, "VOCE" },
                             { 0x02B9F662, "PROP" },
                             { 0x02C9EFF2, "MIXR" },
                             { 0x02D5DF13, "JAZZ" },
                             { 0x02DC343F, "OBJK" },
                             { 0x033260E3, "TkMk" },
                             { 0x0333406C, "_XML" },
                             { 0x033A1435, "TXTC" },
                             { 0x0341ACC9, "TXTF" },
                             { 0x034AEECB, "CASP" },
                             { 0x0354796A, "TONE" },
                             { 0x03555BA8, "TONE" },
                             { 0x0355E0A6, "BOND" },
                             { 0x0358B08A, "FACE" },
                             { 0x03B33DDF, "ITUN" },
                             { 0x03B4C61D, "LITE" },
                             { 0x03D843C2, "CCHE" },
                             { 0x03D86EA4, "DETL" },
                             { 0x03E9D964, "_XML" },
                             { 0x3F8662EA, "JPEG" },
                             { 0x0418FE2A, "CFEN" },
                             { 0x044AE110, "COMP" },
                             { 0x049CA4CD, "CSTR" },
                             { 0x04A4D951, "WDET" },
                             { 0x04AC5D93, "CPRX" },
                             { 0x04B30669, "CTTL" },
                             { 0x04C58103, "CRAL" },
                             { 0x04D82D90, "CMRU" },
                             { 0x04ED4BB2, "CTPT" },
                             { 0x04F3CC01, "CFIR" },
                             { 0x04F51033, "SBNO" },
                             { 0x04F88964, "SIME" },
                             { 0x051DF2DD, "CBLN" },
                             { 0x0580A2B4, "THUM" },
                             { 0x0580A2B5, "THUM" },
                             { 0x0580A2B6, "THUM" },
                             { 0x0580A2CD, "SNAP" },
                             { 0x0580A2CE, "SNAP" },
                             { 0x0580A2CF, "SNAP" },
                             { 0x0589DC44, "THUM" },
                             { 0x0589DC45, "THUM" },
                             { 0x0589DC46, "THUM" },
                             { 0x0589DC47, "THUM" },
                             { 0x0591B1AF, "UPST" },
                             { 0x05B17698, "THUM" },
                             { 0x05B17699, "THUM" },
                             { 0x05B1769A, "THUM" },
                             { 0x05B1B524, "THUM" },
                             { 0x05B1B525, "THUM" },
                             { 0x05B1B526, "THUM" },
                             { 0x05ED1226, "REFS" },
                             { 0x05FF6BA4, "2ARY" },
                             { 0x0604ABDA, "DMTR" },
                             { 0x060B390C, "CWAT" },
                             { 0x062853A8, "FAMD" },
                             { 0x062C8204, "BBLN" },
                             { 0x062E9EE0, "_TTF" },
                             { 0x06302271, "CINF" },
                             { 0x063261DA, "HINF" },
                             { 0x06326213, "OBCI" },
                             { 0x065DF841, "CPCA" },
                             { 0x0668F628, "WDDT" },
                             { 0x0668F630, "WDNL" },
                             { 0x0668F635, "TWNI" },
                             { 0x0668F639, "TWNP" },
                             { 0x067CAA11, "BGEO" },
                             { 0x06B981ED, "OBJS" },
                             { 0x06CE4804, "META" },
                             { 0x073FAA07, "S3SA" },
                             { 0x0A36F07A, "CCFP" },
                             { 0x0A98EAF0, "JSON" },
                             { 0x0C07456D, "COLL" },
                             { 0x0C07469F, "CLDR" },
                             { 0x0C37A5B5, "LOOK" },
                             { 0x0C772E27, "_XML" },
                             { 0x0D338A3A, "THUM" },
                             { 0x11C258C0, "CTRG" },
                             { 0x16CCF748, "THUM" },
                             { 0x1C1CF1F7, "CRAL" },
                             { 0x1F886EAD, "_INI" },
                             { 0x220557DA, "STBL" },
                             { 0x2653E3C8, "THUM" },
                             { 0x2653E3C9, "THUM" },
                             { 0x2653E3CA, "THUM" },
                             { 0x2D4284F0, "THUM" },
                             { 0x2D4284F1, "THUM" },
                             { 0x2D4284F2, "THUM" },
                             { 0x2E75C764, "ICON" },
                             { 0x2E75C765, "ICON" },
                             { 0x2E75C766, "ICON" },
                             { 0x2E75C767, "ICON" },
                             { 0x2F7D0002, "IMAG" },
                             { 0x2F7D0004, "IMAG" },
                             { 0x2F7D0006, "IMAG" },
                             { 0x2F7D0008, "UITX" },
                             { 0x316C78F2, "CFND" },
                             { 0x319E4F1D, "COBJ" },
                             { 0x3453CF95, "RLE2" },
                             { 0x35A33E29, "WDSH" },
                             { 0x376840D7, "_AVI" },
                             { 0x3A65AF29, "MINF" },
                             { 0x3BD45407, "THUM" },
                             { 0x3C1AF1F2, "THUM" },
                             { 0x3C2A8647, "THUM" },
                             { 0x4115F9D5, "_XML" },
                             { 0x4D1A5589, "OBJN" },
                             { 0x4E97BAD8, "OBSC" },
                             { 0x515CA4CD, "CWAL" },
                             { 0x545AC67A, "DATA" },
                             { 0x5B282D45, "THUM" },
                             { 0x5DE9DBA0, "THUM" },
                             { 0x5DE9DBA1, "THUM" },
                             { 0x5DE9DBA2, "THUM" },
                             { 0x6017E896, "_XML" },
                             { 0x626F60CC, "THUM" },
                             { 0x626F60CD, "THUM" },
                             { 0x626F60CE, "THUM" },
                             { 0x62ECC59A, "_GFX" },
                             { 0x63A33EA7, "ANIM" },
                             { 0x67771F5C, "JSON" },
                             { 0x6B20C4F3, "CLIP" },
                             { 0x6B6D837D, "SNAP" },
                             { 0x6B6D837E, "SNAP" },
                             { 0x6B6D837F, "SNAP" },
                             { 0x72683C15, "STPR" },
                             { 0x736884F1, "VPXY" },
                             { 0x73E93EEB, "_XML" },
                             { 0x8070223D, "AUDT" },
                             { 0x81CA1A10, "MTBL" },
                             { 0x82B43584, "_CRC" },
                             { 0x8EAF13DE, "_RIG" },
                             { 0x8FFB80F6, "_ADS" },
                             { 0x9063660D, "WTXT" },
                             { 0x9151E6BC, "CWST" },
                             { 0x91EDBD3E, "CRST" },
                             { 0x94C5D14A, "SIGR" },
                             { 0x99D98089, "_XML" },
                             { 0x9C925813, "THUM" },
                             { 0xA1FF2FC4, "THUM" },
                             { 0xA576C2E7, "_XML" },
                             { 0xA8D58BE5, "SKIL" },
                             { 0xAD366F95, "THUM" },
                             { 0xAD366F96, "THUM" },
                             { 0xB0311D0F, "CRTR" },
                             { 0xB1CC1AF6, "_VID" },
                             { 0xB4DD716B, "_INV" },
                             { 0xB4F762C9, "CFLR" },
                             { 0xB52F5055, "FBLN" },
                             { 0xB61DE6B4, "_XML" },
                             { 0xBA856C78, "RLES" },
                             { 0xBDD82221, "AUEV" },
                             { 0xC0DB5AE7, "OBJD" },
                             { 0xC202C770, "_XML" },
                             { 0xC582D2FB, "_XML" },
                             { 0xCB5FDDC7, "_XML" },
                             { 0xCD9DE247, "THUM" },
                             { 0xCF9A4ACE, "MDLR" },
                             { 0xD063545B, "LDES" },
                             { 0xD3044521, "RSLT" },
                             { 0xD382BF57, "FTPT" },
                             { 0xD4D9FBE5, "PTRN" },
                             { 0xD55F7CAF, "LRIG" },
                             { 0xD5F0F921, "CWAL" },
                             { 0xD84E7FC5, "ICON" },
                             { 0xD84E7FC6, "ICON" },
                             { 0xD84E7FC7, "ICON" },
                             { 0xD9BD0909, "WDNM" },
                             { 0xDD3223A7, "BUFF" },
                             { 0xDD6233D6, "HTML" },
                             { 0xDEA2951C, "PETB" },
                             { 0xE18CAEE2, "THUM" },
                             { 0xE231B3D8, "_XML" },
                             { 0xE254AE6E, "THUM" },
                             { 0xE5105066, "_XML" },
                             { 0xE5105067, "RMLS" },
                             { 0xE5105068, "_XML" },
                             { 0xE7ADA79D, "CFTR" },
                             { 0xE882D22F, "_XML" },
                             { 0xEA5118B0, "_SWB" },
                             { 0xEBCBB16C, "TRPT" },
                             { 0xF0FF5598, "TRIG" },
                             { 0xF1EDBD86, "CRMT" },
                             { 0xF3A38370, "NGMP" },
                             { 0xF609FD60, "WPID" },
                             { 0xFCEAB65B, "THUM" }, 
                         };

        /// <summary>
        /// Returns the same code that Tags maps to "CASP", written as a literal so reading it needs
        /// no dictionary lookup; if that table entry were changed, this value would not follow it.
        /// </summary>
        public static uint CASP
        {
            get
            {
                return 0x034AEECB;
            }
        }

        /// <summary>
        /// Builds a new array of every key whose tag is exactly "THUM" on each access, scanning the
        /// whole table each time, so callers that test many codes should keep the result rather
        /// than read the property inside a loop.
        /// </summary>
        public static uint[] THUM
        {
            get
            {
                // Gives the same codes as Get("THUM") but as an array instead of a list; element
                // order follows the dictionary's enumeration order, which callers should not
                // depend on.
                return Tags.Where(x => x.Value == "THUM").ToList().ConvertAll(x => x.Key).ToArray();
            }
        }

        /// <summary>
        /// Returns one of the two codes tagged "CWAL" in the table; Get("CWAL") would return both,
        /// while this property covers only 0xD5F0F921 and not 0x515CA4CD.
        /// </summary>
        public static uint CWAL
        {
            get
            {
                return 0xD5F0F921;
            }
        }

        /// <summary>
        /// Returns the tag for a type code, or "UNKN" for any code absent from Tags; for example
        /// 0x220557DA gives "STBL".
        /// </summary>
        public static string LoadTag(uint u)
        {
            // Checking first keeps the indexer from throwing KeyNotFoundException for codes
            // outside the table.
            if (Tags.ContainsKey(u))
            {
                return Tags[u];
            }
            // "UNKN" is not itself a value in Tags, so Get("UNKN") returns an empty list and
            // cannot be used to find unknown codes.
            return "UNKN";
        }

        /// <summary>
        /// Collects every type code whose tag equals the given string, by a full linear pass over
        /// Tags. The comparison is ordinal and case-sensitive, so Get("thum") returns an empty list
        /// while Get("THUM") returns all codes tagged THUM. An unknown or null tag yields an empty
        /// list, never null, and each call allocates a fresh list the caller may change freely.
        /// </summary>
        public static List<uint> Get(string tag)
        {
            List<uint> list = new List<uint>();
            foreach (var item in PackageTags.Tags)
            {
                if (item.Value == tag)
                {
                    list.Add(item.Key);
                }
            }
            return list;
        }
    }
}
