/*
 * Cleans a title taken from a file name by turning dots, dashes and underscores into spaces, then
 * removing words from an exclusion list. Each excluded word is either removed wherever it appears
 * or used to cut the title at the earliest one found. The list is static, so every instance shares
 * whatever list InitExclusionList or AddExclusionList last built.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Components.RescrapView
{
   internal class TitleCleaner
   {
      /// <summary>
      /// Null until InitExclusionList or AddExclusionList runs, and CleanMovieTitle needs it set.
      /// </summary>
      private static List<string> _exclusionDictionnary;

      public string CleanMovieTitle(string movieTitle)
      {
         if (movieTitle == null)
         {
            return null;
         }
         //on remplace les points et les tirets par des espaces ce qui permet d'immiter la recherche d'un mot.
         movieTitle = movieTitle.Replace(".", " ").Replace("-", " ").Replace("_", " ");
         // Collapses runs of two to four whitespace characters into one space; a single space
         // never matches.
         var regexTrim = new Regex(@"\s?\s{2,}?\s?");
         var movieLength = movieTitle.Length;

         foreach (var exclus in _exclusionDictionnary)
         {
            // Matches the word in brackets or parentheses, or preceded by whitespace and followed
            // by whitespace or end of text; the word gets the title's separator replacement, then
            // is escaped, so it is matched literally.
            var escaped = Regex.Escape(exclus.Replace(".", " ").Replace("-", " ").Replace("_", " "));
            var regex = new Regex(@"(((\[)\s?\b)|(\(\s?\b))(" + escaped + @")((\s?\)|(\s?\])))|(\s" + escaped + @"(\s|$))",
                         RegexOptions.IgnoreCase);

            if (regex.Match(movieTitle).Success)
            {
               // Position of the first occurrence of the matched text, with any bracket or leading
               // space included.
               int position = movieTitle.IndexOf(regex.Match(movieTitle).Value);

               // Replace mode blanks every occurrence, while cut mode only remembers the earliest
               // match. For example, "Movie 2010 1080p" with "1080p" excluded is cut at 10 to
               // "Movie 2010".
               if (!_isExcludeAtFirstFind)
               {
                  movieTitle = regex.Replace(movieTitle, " ");
               }
               else
               {
                  if (movieLength > position)
                  {
                     movieLength = position;
                  }
               }
            }
         }
         if (_isExcludeAtFirstFind)
         {
            return regexTrim.Replace(movieTitle.Remove(movieLength, movieTitle.Length - movieLength).Trim(), " ");
         }
         else
         {
            return regexTrim.Replace(movieTitle.Trim(), " ");
         }
      }

      public void AddExclusionList(string excludedWords)
      {
         if (_exclusionDictionnary == null)
         {
            _exclusionDictionnary = new List<string>();
         }

         if (!String.IsNullOrEmpty(excludedWords))
         {
            string[] split = excludedWords.Split(' ');
            foreach (var word in split)
            {
               // Words split on single spaces lose brackets and parentheses, so "[HDTV] (x264)"
               // adds HDTV and x264; empty and already listed words are skipped.
               var item = word.Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "");

               if (!string.IsNullOrEmpty(item) && !_exclusionDictionnary.Contains(item))
               {
                  _exclusionDictionnary.Add(item);
               }
            }
         }
      }

      private bool _isExcludeAtFirstFind;

      /// <summary>
      /// Replaces the shared list and sets this instance's mode before adding the words.
      /// </summary>
      public void InitExclusionList(string excludedWords, bool isExcludeAtFirstFind)
      {
         _isExcludeAtFirstFind = isExcludeAtFirstFind;
         _exclusionDictionnary = new List<string>();
         AddExclusionList(excludedWords);
      }
   }
}
