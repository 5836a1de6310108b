/*
 * Takes an object type from a mnemonic as its leading run of letters; the live data log builder is
 * given this parser to choose the entry's action.
 */
namespace Reliable.BusinessDomains.SystemObjectProperties.MnemonicParsing
{
    public interface IMnemonicParser
    {
        string ExtractObjectTypeFromMnemonic(string mnemonic);
    }

    public class MnemonicParser : IMnemonicParser
    {
        public string ExtractObjectTypeFromMnemonic(string mnemonic)
        {
            int length = 0;
            // For example, "LOOP12" gives "LOOP", "12AB" gives "", and "" gives "". A null
            // mnemonic throws on Length.
            while (length < mnemonic.Length && char.IsLetter(mnemonic[length]))
            {
                length++;
            }

            return mnemonic.Substring(0, length);
        }
    }
}
