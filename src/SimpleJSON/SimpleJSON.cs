/*
 * Enumerates JSON node kinds, numbered from 1, and compact or indented text output.
 */
namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public enum JSONTextMode
    {
        Compact,
        Indent,
    }
}
