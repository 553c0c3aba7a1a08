/*
 * Builds a display list with one entry per wordlist whose file name lacks "Reversed", pairing its
 * word count with that of the file named "Reversed" followed by the same name.
 */
using System.Collections.Generic;
using System.Linq;
using Torvitor.Util;

namespace Torvitor.ViewModel
{
    public class WordlistsInfoViewModel : WorkspaceViewModel
    {
        public List<WordlistInfo> WordsListInfo { get; set; }

        public WordlistsInfoViewModel(IEnumerable<WordlistInfo> wordlistInfos)
        {
            WordsListInfo = new List<WordlistInfo>();
            for(int i = 0; i < wordlistInfos.Where(x => !x.DictionaryFileName.Contains("Reversed")).ToList().Count(); i++)
            {
                var dInfo = wordlistInfos.Where(x => !x.DictionaryFileName.Contains("Reversed")).ToList()[i];
                var reversedWordsCount = 0;
                var rInfo = wordlistInfos.FirstOrDefault(x => x.DictionaryFileName == $"Reversed{dInfo.DictionaryFileName }");
                if (rInfo!= null)
                {
                    reversedWordsCount = rInfo.WordsCount;
                }
                // Example: "Animals.xml" with 120 words and "ReversedAnimals.xml" with 118 give
                // "120\118"; with no reversed file the second number is 0.
                WordsListInfo.Add(new WordlistInfo() { DictionaryName = dInfo.DictionaryName, AuthorName = dInfo.AuthorName, WordsCountFormated = $"{dInfo.WordsCount}\\{reversedWordsCount}" });

            }
        }
    }
}
