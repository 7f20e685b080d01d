namespace Talmenix
{
    /// <summary>
    /// Clip keys passed to AudioManager; each value matches its name.
    /// </summary>
    public static class AudioName
    {
        public const string YX1902019 = nameof(YX1902019);
        public const string YX1902025 = nameof(YX1902025);
        public const string YX1902028 = nameof(YX1902028);
        public const string YX1902029 = nameof(YX1902029);
        public const string YX1902030 = nameof(YX1902030);
        public const string YX1902031 = nameof(YX1902031);
        public const string YX1902032 = nameof(YX1902032);
        public const string YX1902033 = nameof(YX1902033);
        public const string YX1902034 = nameof(YX1902034);
        public const string YX1902050 = nameof(YX1902050);
        public const string YX1902078 = nameof(YX1902078);
        public const string YX1902097 = nameof(YX1902097);
        public const string YX1904010 = nameof(YX1904010);
        public const string YX1905030 = nameof(YX1905030);
        public const string vYX1901008 = nameof(vYX1901008);
        public const string vYX1901009 = nameof(vYX1901009);
        public const string vYX1902007 = nameof(vYX1902007);
        public const string vYX1902011 = nameof(vYX1902011);
        public const string vYX1902012 = nameof(vYX1902012);
        public const string vYX1902013 = nameof(vYX1902013);
        public const string vYX1902016 = nameof(vYX1902016);
        public const string vYX1902017 = nameof(vYX1902017);
    }
}
