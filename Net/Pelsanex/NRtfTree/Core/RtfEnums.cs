/*
 * Two enums that classify RTF tree nodes and the tokens read while parsing, each with fixed
 * numeric values.
 */
namespace Net.Pelsanex.NRtfTree.Core
{
    public enum RtfNodeType
    {
        Root = 0,
        Keyword = 1,
        Control = 2,
        Text = 3,
        Group = 4,
        None = 5,
    }

    public enum RtfTokenType
    {
        None = 0,
        Keyword = 1,
        Control = 2,
        Text = 3,
        Eof = 4,
        GroupStart = 5,
        GroupEnd = 6,
    }
}
