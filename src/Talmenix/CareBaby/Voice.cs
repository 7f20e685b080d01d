/*
 * Gathers string constants in one static class so callers name each voice key by a
 * compiler-checked identifier instead of a typed literal. Every value is produced by nameof, so
 * each string is exactly the text of its own identifier, with no separate value to keep in step.
 */
using UnityEngine;

namespace Talmenix.CareBaby
{
	/// <summary>
	/// With only const members the class holds no state and is never instantiated; C# copies const
	/// values into each assembly that uses them, so such an assembly keeps the text it was compiled
	/// with until it is rebuilt.
	/// </summary>
	public static class Voice
	{
        /// <summary>
        /// For example, vYX1901001 holds the string "vYX1901001"; renaming the identifier also
        /// changes the string, so anything that looks a value up by that text must change with it.
        /// </summary>
        public const string vYX1901001 = nameof(vYX1901001);
        public const string vYX1901002 = nameof(vYX1901002);
        public const string vYX1901003 = nameof(vYX1901003);
        public const string vYX1901004 = nameof(vYX1901004);
        public const string vYX1901005 = nameof(vYX1901005);
        public const string vYX1901006 = nameof(vYX1901006);
        public const string vYX1901007 = nameof(vYX1901007);
        public const string vYX1901008 = nameof(vYX1901008);
        public const string vYX1901009 = nameof(vYX1901009);
        /// <summary>
        /// Because these are plain strings rather than enum members, their order in this list
        /// carries no meaning, and a constant can be added anywhere without shifting any other
        /// value.
        /// </summary>
        public const string vYX1902001 = nameof(vYX1902001);
        public const string vYX1902002 = nameof(vYX1902002);
        public const string vYX1902003 = nameof(vYX1902003);
        public const string vYX1902004 = nameof(vYX1902004);
        public const string vYX1902005 = nameof(vYX1902005);
        public const string vYX1902006 = nameof(vYX1902006);
        public const string vYX1902007 = nameof(vYX1902007);
        public const string vYX1902008 = nameof(vYX1902008);
        public const string vYX1902009 = nameof(vYX1902009);
        public const string vYX1902011 = nameof(vYX1902011);
        public const string vYX1902012 = nameof(vYX1902012);
        public const string vYX1902013 = nameof(vYX1902013);
        public const string vYX1902014 = nameof(vYX1902014);
        public const string vYX1902015 = nameof(vYX1902015);
        public const string vYX1902016 = nameof(vYX1902016);
        public const string vYX1902017 = nameof(vYX1902017);
        public const string vYX1902018 = nameof(vYX1902018);
        public const string vYX1902019 = nameof(vYX1902019);
        public const string vYX1902020 = nameof(vYX1902020);
        public const string vYX1902021 = nameof(vYX1902021);
        public const string vYX1902022 = nameof(vYX1902022);
        public const string vYX1902023 = nameof(vYX1902023);
        public const string vYX1902024 = nameof(vYX1902024);
        /// <summary>
        /// Each value is a compile-time string, so any of them can serve as a case label in a
        /// switch on a string or as an attribute argument.
        /// </summary>
        public const string vYX1903001 = nameof(vYX1903001);
        public const string vYX1903002 = nameof(vYX1903002);
        public const string vYX1903003 = nameof(vYX1903003);
        public const string vYX1903004 = nameof(vYX1903004);
        public const string vYX1903005 = nameof(vYX1903005);
        public const string vYX1903006 = nameof(vYX1903006);
        public const string vYX1903007 = nameof(vYX1903007);
        public const string vYX1903008 = nameof(vYX1903008);
        public const string vYX1903009 = nameof(vYX1903009);
        public const string vYX1903010 = nameof(vYX1903010);
        public const string vYX1903011 = nameof(vYX1903011);
        public const string vYX1903012 = nameof(vYX1903012);
        public const string vYX1903013 = nameof(vYX1903013);
        public const string vYX1903014 = nameof(vYX1903014);
        public const string vYX1903015 = nameof(vYX1903015);
        public const string vYX1904001 = nameof(vYX1904001);
        public const string vYX1904002 = nameof(vYX1904002);
        public const string vYX1904003 = nameof(vYX1904003);
        public const string vYX1904004 = nameof(vYX1904004);
        public const string vYX1904005 = nameof(vYX1904005);
        public const string vYX1904006 = nameof(vYX1904006);
        public const string vYX1904007 = nameof(vYX1904007);
        public const string vYX1904008 = nameof(vYX1904008);
        public const string vYX1904009 = nameof(vYX1904009);
        public const string vYX1904010 = nameof(vYX1904010);
        public const string vYX1904011 = nameof(vYX1904011);
        public const string vYX1905001 = nameof(vYX1905001);
        public const string vYX1905002 = nameof(vYX1905002);
        public const string vYX1905003 = nameof(vYX1905003);
        public const string vYX1905004 = nameof(vYX1905004);
        public const string vYX1905005 = nameof(vYX1905005);
        public const string vYX1905006 = nameof(vYX1905006);
        public const string vYX1905007 = nameof(vYX1905007);
        public const string vYX1905008 = nameof(vYX1905008);
        public const string vYX1905009 = nameof(vYX1905009);
        public const string vYX1905010 = nameof(vYX1905010);
        public const string vYX1905011 = nameof(vYX1905011);
        public const string vYX1905012 = nameof(vYX1905012);
        /// <summary>
        /// A new key needs a line of the same form; writing the literal text instead of nameof
        /// would still compile, but the value would then no longer follow renames of its
        /// identifier.
        /// </summary>
        public const string vYX1905013 = nameof(vYX1905013);
    }
}
