/*
 * Replaces banned words in free text. Add trims a pattern and stores it as a case-insensitive
 * exact word, or as an anchored regex when it contains '*' wildcards. Each pattern goes in a
 * bucket keyed by its first character, and each bucket is kept sorted by minimum length. Filter
 * splits the text into words and separator runs and keeps the separators. It asks TokenApplies
 * about each word, which searches the word's first-letter bucket and then the '*' bucket. Each
 * matching word is replaced whole by Replacement.
 */
using System;
using System.Text;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;


#region Bad word filter

namespace CALTAVIA {
  public class BadWordFilter {
    /// <summary>
    /// Each list is sorted ascending by Length so that a lookup can stop early.
    /// </summary>
    private System.Collections.Generic.Dictionary<char, System.Collections.Generic.List<BadWordFilter.BadWordExpression>> Patterns;
    private Regex SplitPattern;

    public string Replacement;

    public BadWordFilter()
    {
      // The capturing group makes Regex.Split also return each run of separators, so Filter can
      // copy them back unchanged.
      this.SplitPattern = new Regex("([\\s\\.,_\\-!\\?\\*\\(\\)\\[\\]\\{\\}']+)");
      this.Patterns = new System.Collections.Generic.Dictionary<char, System.Collections.Generic.List<BadWordFilter.BadWordExpression>>();
    }


    public void Add(string pattern)
    {
      // If nothing is left after trimming, reading Key of the plain expression below throws.
      pattern = pattern.Trim(new char[] {
        ' ',
        '\t',
        '\r',
        '\n'
      });
      BadWordFilter.BadWordExpression badWordExpression;
      if(pattern.Contains("*"))
      {
        badWordExpression = new BadWordFilter.BadWordRegexExpression(pattern);
      }
      else
      {
        badWordExpression = new BadWordFilter.BadWordPlainExpression(pattern);
      }

      System.Collections.Generic.List<BadWordFilter.BadWordExpression> list = null;
      if(!this.Patterns.TryGetValue(badWordExpression.Key, out list))
      {
        list = new System.Collections.Generic.List<BadWordFilter.BadWordExpression>();
        this.Patterns.Add(badWordExpression.Key, list);
      }
      list.Add(badWordExpression);


      // Sorting again after every insert keeps the ascending Length order that TokenApplies(token,
      // list) relies on to stop early.
      list.Sort(
        new Comparison<BadWordExpression>(
          (a, b) =>
      { 
            return a.Length - b.Length;
      }
        )
      );
    }



    public string Filter(string text)
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      string[] parts = this.SplitPattern.Split(text);
      for(int i = 0; i < parts.Length; i++)
      {
        string part = parts[i];
        // Split yields empty strings, for example a leading "" when the text starts with a
        // separator; these are skipped.
        if(part.Length != 0)
        {
          // Separator runs are copied as they are and only words are tested, so "hello, world"
          // keeps ", " between the two results.
          if(this.SplitPattern.IsMatch(part) || !this.TokenApplies(part))
          {
            stringBuilder.Append(part);
          }
          else
          {
            stringBuilder.Append(this.Replacement);
          }
        }
      }
      return stringBuilder.ToString();
    }

    public bool TokenApplies(string token)
    {
      // The token must be non-empty. The bucket keyed '*' is searched when the bucket for the
      // token's lowercased first character is missing or has no match.
      char c = token.ToLowerInvariant()[0];
      System.Collections.Generic.List<BadWordFilter.BadWordExpression> list;
      if (this.Patterns.TryGetValue(c, out list) && this.TokenApplies(token, list))
      {
        return true;
      }
      // A regex pattern that starts with '*' has Key '*', so these are tried for every token.
      return ((this.Patterns.TryGetValue('*', out list)) && this.TokenApplies(token, list));
    }



    public bool TokenApplies(string token, System.Collections.Generic.List<BadWordFilter.BadWordExpression> list)
    {
      foreach (BadWordFilter.BadWordExpression badWordExpression in list)
      {
        // The list is ascending by Length, which is the fewest characters an expression can match.
        // A token shorter than this entry cannot match it or any later one; for example, "ab"
        // against lengths 3 and 5 stops at the first.
        if (token.Length < badWordExpression.Length)
        {
          return false;
        }
        if (badWordExpression.Applies(token))
        {
          return true;
        }
      }
      return false;
    }



    public class BadWordRegexExpression : BadWordFilter.BadWordExpression
    {
      /// <summary>
      /// These characters get a backslash when copied into the regex, while '*' never reaches this
      /// check.
      /// </summary>
      private static char[] RexChars = "()[]{}.^$?+".ToCharArray();

      public int Length
      {
        get;
        private set;
      }

      public char Key
      {
        get;
        private set;
      }

      public Regex Expression
      {
        get;
        private set;
      }

      public BadWordRegexExpression(string pattern)
      {
        // Length counts only the non-star characters, which is the fewest characters a match
        // needs.
        this.Length = 0;
        // When the pattern comes through Add it is trimmed, so its first character is not ' ' and
        // becomes Key on the first pass.
        this.Key = ' ';
        bool literalWritten = false;
        bool inStars = false;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("^");
        string text = pattern;
        for(int i = 0; i<text.Length; i++)
        {
          char c = text[i];
          if(this.Key == ' ')
          {
            this.Key = c;
          }
          // A run of stars collapses into one lazy ".*?". A leading run is written here, a run
          // between literals before the next literal, and a trailing run at the end.
          if (c == '*')
          {
            if (!inStars)
            {
              inStars = true;
              if (!literalWritten)
              {
                stringBuilder.Append(".*?");
              }
            }
          }
          else
          {
            this.Length++;
            if (inStars && literalWritten)
            {
              stringBuilder.Append(".*?");
            }
            literalWritten = true;
            if (Array.IndexOf<char>(BadWordFilter.BadWordRegexExpression.RexChars, c) >= 0)
            {
              stringBuilder.Append('\\');
            }
            stringBuilder.Append(c);
            inStars = false;
          }
        }

        if (inStars)
        {
          stringBuilder.Append(".*?$");
        }
        else
        {
          stringBuilder.Append("$");
        }
        // For example, "f*ck" gives "^f.*?ck$" with Length 3, and "*ab" gives "^.*?ab$" with Key
        // '*'.
        this.Expression = new Regex(stringBuilder.ToString(), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
      }

      public bool Applies(string text)
      {
        return this.Expression.IsMatch(text);
      }
    }



    public class BadWordPlainExpression : BadWordFilter.BadWordExpression
    {
      private string Pattern;
      public BadWordPlainExpression(string pattern)
      {
        // Stored lowercased, so Key is lowercase and Applies compares against the lowercased
        // token.
        this.Pattern = pattern.ToLowerInvariant();
      }
      public int Length
      {
        get
        {
          return this.Pattern.Length;
        }
      }
      public char Key
      {
        get
        {
          return this.Pattern[0];
        }
      }
      public bool Applies(string text)
      {
        return this.Pattern.Equals(text.ToLowerInvariant());
      }

    }



    public interface BadWordExpression
    {
      /// <summary>
      /// The minimum token length the expression can match, used for sorting and the early exit.
      /// </summary>
      int Length
      {
        get;
      }

      bool Applies(string text);

      /// <summary>
      /// The bucket character in Patterns, which is '*' for a regex that starts with a wildcard.
      /// </summary>
      char Key
      {
        get;
      }
    }
  }



}

#endregion
