/*
 * Orders strings so that runs of digits compare by numeric value and all other characters compare
 * one by one, ignoring case. The Sort overloads apply that order to folders by ToString, files by
 * Uri, buttons by Text and plain strings. Each overload returns a new sorted array, or null for
 * null input.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business.Results;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Helpers
{
    public class NaturalComparer : IComparer<string>
    {
        public static FolderInfo[] Sort(FolderInfo[] folders)
        {
            if (folders == null)
                return null;
            return folders.OrderBy(k => k.ToString(), new NaturalComparer()).ToArray();
        }

        public static FileResult[] Sort(FileResult[] files)
        {
            if (files == null)
                return null;
            return files.OrderBy(k => k.Uri, new NaturalComparer()).ToArray();
        }

        public static Button[] Sort(Button[] buttons)
        {
            if (buttons == null)
                return null;
            return buttons.OrderBy(k => k.Text, new NaturalComparer()).ToArray();
        }

        public static string[] Sort(string[] filenames)
        {
            if (filenames == null)
                return null;
            return filenames.OrderBy(k => k, new NaturalComparer()).ToArray();
        }

        public int Compare(string x, string y)
        {
            // A null sorts before any string, and two nulls are equal.
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            // Lowercased first, so "A" and "a" compare equal.
            x = x.ToLowerInvariant();
            y = y.ToLowerInvariant();

            int lx = x.Length, ly = y.Length;

            for (int mx = 0, my = 0; mx < lx && my < ly; mx++, my++)
            {
                if (char.IsDigit(x[mx]) && char.IsDigit(y[my]))
                {
                    // Subtracting 48 turns '0'..'9' into 0..9. Example: "file10" against "file9"
                    // reaches index 4, reads 10 and 9, and returns 1, so "file9" sorts first.
                    long vx = 0, vy = 0;
                    while (mx < lx && char.IsDigit(x[mx]))
                        vx = vx * 10 + x[mx++] - 48;
                    while (my < ly && char.IsDigit(y[my]))
                        vy = vy * 10 + y[my++] - 48;
                    if (vx != vy)
                        return vx > vy ? 1 : -1;
                    // Equal numbers written differently are decided by the character after each
                    // run: "a01b" against "a1c" both read 1, then 'b' < 'c' gives -1.
                    if (mx < lx && my < ly && x[mx] != y[my])
                        return x[mx] > y[my] ? 1 : -1;
                    continue;
                }

                if (mx < lx && my < ly && x[mx] != y[my])
                    return x[mx] > y[my] ? 1 : -1;
            }
            // When one string runs out, length decides, so a prefix sorts first: "abc" against
            // "abcd" gives -1.
            return lx - ly;
        }
    }
}
