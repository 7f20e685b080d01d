/*
 * Holds string keys for audio in two static classes, one for background music and one for sound
 * effects. Each constant's value is the same text as its name, so code passes Sound.X or Bgm.X to
 * the audio manager instead of typing the string. CuttingFruit, for example, plays Sound.YX1902023
 * on each cut and Sound.YX1902090 when a fruit is finished.
 */
namespace Talmenix.CareBaby
{
    /// <summary>
    /// Five keys, bgm1 to bgm5. As const fields, their values are copied into every compiled
    /// caller, so changing one requires rebuilding the code that uses it.
    /// </summary>
    public static class Bgm
    {
        public const string bgm1 = "bgm1";
        public const string bgm2 = "bgm2";
        public const string bgm3 = "bgm3";
        public const string bgm4 = "bgm4";
        public const string bgm5 = "bgm5";
    }

    /// <summary>
    /// Keys are listed in ascending order of their digits, and the sequence skips numbers, so a key
    /// not declared here cannot be referenced through this class. Renaming a constant breaks every
    /// caller at compile time, while changing a value sends a different key to the audio manager
    /// without any compile error.
    /// </summary>
    public static class Sound
    {
        public const string YX1900001 = "YX1900001";
        public const string YX1900002 = "YX1900002";
        public const string YX1900003 = "YX1900003";
        public const string YX1900004 = "YX1900004";
        public const string YX1900005 = "YX1900005";
        public const string YX1901001 = "YX1901001";
        public const string YX1901003 = "YX1901003";
        public const string YX1902001 = "YX1902001";
        public const string YX1902002 = "YX1902002";
        public const string YX1902003 = "YX1902003";
        public const string YX1902004 = "YX1902004";
        public const string YX1902005 = "YX1902005";
        public const string YX1902006 = "YX1902006";
        public const string YX1902007 = "YX1902007";
        public const string YX1902008 = "YX1902008";
        public const string YX1902009 = "YX1902009";
        public const string YX1902010 = "YX1902010";
        public const string YX1902011 = "YX1902011";
        public const string YX1902012 = "YX1902012";
        public const string YX1902013 = "YX1902013";
        public const string YX1902014 = "YX1902014";
        public const string YX1902015 = "YX1902015";
        public const string YX1902016 = "YX1902016";
        public const string YX1902017 = "YX1902017";
        public const string YX1902018 = "YX1902018";
        public const string YX1902019 = "YX1902019";
        public const string YX1902020 = "YX1902020";
        public const string YX1902022 = "YX1902022";
        public const string YX1902023 = "YX1902023";
        public const string YX1902024 = "YX1902024";
        public const string YX1902025 = "YX1902025";
        public const string YX1902026 = "YX1902026";
        public const string YX1902027 = "YX1902027";
        public const string YX1902028 = "YX1902028";
        public const string YX1902029 = "YX1902029";
        public const string YX1902030 = "YX1902030";
        public const string YX1902031 = "YX1902031";
        public const string YX1902032 = "YX1902032";
        public const string YX1902033 = "YX1902033";
        /// <summary>
        /// These two entries carry nine digits after the letters rather than seven and sit between
        /// YX1902033 and YX1902034; their values still match their names exactly.
        /// </summary>
        public const string YX190203334 = "YX190203334";
        public const string YX190203335 = "YX190203335";
        public const string YX1902034 = "YX1902034";
        public const string YX1902035 = "YX1902035";
        public const string YX1902036 = "YX1902036";
        public const string YX1902037 = "YX1902037";
        public const string YX1902038 = "YX1902038";
        public const string YX1902039 = "YX1902039";
        public const string YX1902040 = "YX1902040";
        public const string YX1902041 = "YX1902041";
        public const string YX1902042 = "YX1902042";
        public const string YX1902043 = "YX1902043";
        public const string YX1902044 = "YX1902044";
        public const string YX1902045 = "YX1902045";
        public const string YX1902047 = "YX1902047";
        public const string YX1902049 = "YX1902049";
        public const string YX1902050 = "YX1902050";
        public const string YX1902052 = "YX1902052";
        public const string YX1902054 = "YX1902054";
        public const string YX1902055 = "YX1902055";
        public const string YX1902057 = "YX1902057";
        public const string YX1902058 = "YX1902058";
        public const string YX1902059 = "YX1902059";
        public const string YX1902060 = "YX1902060";
        public const string YX1902061 = "YX1902061";
        public const string YX1902062 = "YX1902062";
        public const string YX1902063 = "YX1902063";
        public const string YX1902065 = "YX1902065";
        public const string YX1902066 = "YX1902066";
        public const string YX1902067 = "YX1902067";
        public const string YX1902068 = "YX1902068";
        public const string YX1902069 = "YX1902069";
        public const string YX1902070 = "YX1902070";
        public const string YX1902071 = "YX1902071";
        public const string YX1902072 = "YX1902072";
        public const string YX1902073 = "YX1902073";
        public const string YX1902074 = "YX1902074";
        public const string YX1902075 = "YX1902075";
        public const string YX1902076 = "YX1902076";
        public const string YX1902077 = "YX1902077";
        public const string YX1902078 = "YX1902078";
        public const string YX1902079 = "YX1902079";
        public const string YX1902080 = "YX1902080";
        public const string YX1902081 = "YX1902081";
        public const string YX1902082 = "YX1902082";
        public const string YX1902083 = "YX1902083";
        public const string YX1902084 = "YX1902084";
        public const string YX1902090 = "YX1902090";
        public const string YX1902091 = "YX1902091";
        public const string YX1902097 = "YX1902097";
        public const string YX1902098 = "YX1902098";
        public const string YX1903001 = "YX1903001";
        public const string YX1903002 = "YX1903002";
        public const string YX1903003 = "YX1903003";
        public const string YX1903004 = "YX1903004";
        public const string YX1903005 = "YX1903005";
        public const string YX1903006 = "YX1903006";
        public const string YX1903007 = "YX1903007";
        public const string YX1903008 = "YX1903008";
        public const string YX1903009 = "YX1903009";
        public const string YX1903010 = "YX1903010";
        public const string YX1903011 = "YX1903011";
        public const string YX1903012 = "YX1903012";
        public const string YX1903013 = "YX1903013";
        public const string YX1903014 = "YX1903014";
        public const string YX1903015 = "YX1903015";
        public const string YX1903016 = "YX1903016";
        public const string YX1903018 = "YX1903018";
        public const string YX1903019 = "YX1903019";
        public const string YX1903020 = "YX1903020";
        public const string YX1903021 = "YX1903021";
        public const string YX1904001 = "YX1904001";
        public const string YX1904002 = "YX1904002";
        public const string YX1904003 = "YX1904003";
        public const string YX1904004 = "YX1904004";
        public const string YX1904005 = "YX1904005";
        public const string YX1904006 = "YX1904006";
        public const string YX1904007 = "YX1904007";
        public const string YX1904008 = "YX1904008";
        public const string YX1904009 = "YX1904009";
        public const string YX1904010 = "YX1904010";
        public const string YX1904011 = "YX1904011";
        public const string YX1904013 = "YX1904013";
        public const string YX1904015 = "YX1904015";
        public const string YX1904016 = "YX1904016";
        public const string YX1904017 = "YX1904017";
        public const string YX1904018 = "YX1904018";
        public const string YX1904019 = "YX1904019";
        public const string YX1904020 = "YX1904020";
        public const string YX1904022 = "YX1904022";
        public const string YX1904023 = "YX1904023";
        public const string YX1904024 = "YX1904024";
        public const string YX1904025 = "YX1904025";
        public const string YX1904026 = "YX1904026";
        public const string YX1904027 = "YX1904027";
        public const string YX1904028 = "YX1904028";
        public const string YX1904128 = "YX1904128";
        public const string YX1905001 = "YX1905001";
        public const string YX1905002 = "YX1905002";
        public const string YX1905003 = "YX1905003";
        public const string YX1905004 = "YX1905004";
        public const string YX1905005 = "YX1905005";
        public const string YX1905006 = "YX1905006";
        public const string YX1905007 = "YX1905007";
        public const string YX1905008 = "YX1905008";
        public const string YX1905009 = "YX1905009";
        public const string YX1905010 = "YX1905010";
        public const string YX1905011 = "YX1905011";
        public const string YX1905012 = "YX1905012";
        public const string YX1905013 = "YX1905013";
        public const string YX1905014 = "YX1905014";
        public const string YX1905015 = "YX1905015";
        public const string YX1905016 = "YX1905016";
        public const string YX1905017 = "YX1905017";
        public const string YX1905019 = "YX1905019";
        public const string YX1905020 = "YX1905020";
        public const string YX1905021 = "YX1905021";
        public const string YX1905022 = "YX1905022";
        public const string YX1905023 = "YX1905023";
        public const string YX1905024 = "YX1905024";
        public const string YX1905025 = "YX1905025";
        public const string YX1905026 = "YX1905026";
        public const string YX1905027 = "YX1905027";
        public const string YX1905028 = "YX1905028";
        public const string YX1905029 = "YX1905029";
        public const string YX1905030 = "YX1905030";
        public const string YX1905092 = "YX1905092";
        public const string YX1905093 = "YX1905093";
        public const string YX1905095 = "YX1905095";
        public const string YX1905096 = "YX1905096";
        public const string YX1905097 = "YX1905097";
        public const string YX1905098 = "YX1905098";
        public const string YX1905099 = "YX1905099";

    }
}
