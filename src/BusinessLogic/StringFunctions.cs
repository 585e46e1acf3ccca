using System;
using System.Collections.Generic;


namespace BusinessLogic
{
    public static class StringFunctions
    {
        // Characters of the "+$<number>+" tokens that Decoder translates.
        // The table of the original product is not in the sources: tokens it does not hold stay as they are.
        private static readonly Dictionary<string, string> DecoderTable = new Dictionary<string, string>();


        public static string NormalizeStringValue(string Value)
        {
            // The user name part of a file name: GetUserNameInFileName turns the '_' back into ' '
            return Value.Replace(" ", "_");
        }


        public static string AutoReturnEmptyStringForNull(this string Value)
        {
            if (Value == null) return "";
            else return Value;
        }


        public static string DeleteSelectedTextInString(string Text, int SelectionStart, int SelectionLength)
        {
            Text = AutoReturnEmptyStringForNull(Text);

            if (SelectionStart < 0 || SelectionStart > Text.Length || SelectionLength <= 0) return Text;
            // The length is clipped at the end, so "abcdef" with start 4 and length 5 deletes
            // "ef". A start equal to the length deletes nothing.
            if (SelectionStart + SelectionLength > Text.Length) SelectionLength = Text.Length - SelectionStart;

            return Text.Remove(SelectionStart, SelectionLength);
        }


        public static string DeleteTextInString(string Text, int Position)
        {
            Text = AutoReturnEmptyStringForNull(Text);

            // On an empty string the bound is -1, so every position returns the text unchanged.
            if (Position < 0 || Position > Text.Length - 1) return Text;

            return Text.Remove(Position, 1);
        }


        public static string DeleteTextInString(string Text, int Position, out int NumberOfRetractedCursorPositions)
        {
            // A <CR> <LF> pair goes as one: the cursor retracts one more position when its <LF> is deleted

            NumberOfRetractedCursorPositions = 0;

            Text = AutoReturnEmptyStringForNull(Text);

            if (Position < 0 || Position > Text.Length - 1) return Text;

            // Deleting the <LF> of a pair also removes the <CR> before it, so the cut starts one
            // position earlier. "a\r\nb" at 2 gives "ab" and -1.
            if (Text[Position] == '\n' && Position > 0 && Text[Position - 1] == '\r')
            {
                NumberOfRetractedCursorPositions = -1;
                return Text.Remove(Position - 1, 2);
            }

            // Deleting the <CR> of a pair also takes its <LF>. The cursor does not move back,
            // since the cut starts at it.
            if (Text[Position] == '\r' && Position < Text.Length - 1 && Text[Position + 1] == '\n')
            {
                return Text.Remove(Position, 2);
            }

            return Text.Remove(Position, 1);
        }


        /// <summary>
        /// Collapsing first keeps an existing pair from turning into "\r\r\n": "a\r\nb\nc" gives
        /// "a\r\nb\r\nc".
        /// </summary>
        public static string ReplaceNewLinesWithCarriageReturnsPlusNewLines(string Value)
        {
            // Notes hold "\r\n" or, once reloaded, only "\n"
            return Value.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }


        public static List<string> GetItems(string Value)
        {
            List<string> Items = new List<string>();

            if (string.IsNullOrEmpty(Value)) return Items;

            // Empty pieces stay: "a;;b" gives "a", "" and "b", and a trailing ';' adds a final "".
            foreach (string Item in Value.Split(';'))
            {
                Items.Add(Item.Trim());
            }

            return Items;
        }


        public static bool DetermineIfValueInList(List<string> List, string Value)
        {
            // The match is exact and case-sensitive.
            return List.Contains(Value);
        }


        public static string Decoder(string EncodedValue)
        {
            // The encoded value is a series of tokens of the form "+$<number>+", one per character

            string DecodedValue = "";
            string Number;


            // Empty pieces are dropped, so "+$7+" gives "$7" and "+$7++$8+" gives "$7" and "$8". A
            // token the table does not hold is put back whole, as "+$7+".
            foreach (string Token in EncodedValue.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Number = Token.TrimStart('$');

                if (DecoderTable.ContainsKey(Number)) DecodedValue += DecoderTable[Number];
                else DecodedValue += "+" + Token + "+";
            }

            return DecodedValue;
        }
    }
}
