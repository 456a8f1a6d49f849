/*
 * Turns a space-separated move string into CubeOperation values, and can also rewrite such a
 * string so that doubled tokens become two repeated shorter tokens. Init stores the string and its
 * parsed array, which Operations then returns. The static converter works on strings alone and
 * shares only the token rules with the parser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MagicCubeCommon;

public class CubeClip
{
    #region Mapping Data
    /// <summary>
    /// Keyed by the first character of each token; the enum value found here is the base that any
    /// suffix is added to.
    /// </summary>
    private static readonly Dictionary<char, CubeOperation> CharToOperationMap = new Dictionary<char, CubeOperation>()
    {
        { 'R', CubeOperation.R },
        { 'U', CubeOperation.U },
        { 'F', CubeOperation.F },
        { 'D', CubeOperation.D },
        { 'L', CubeOperation.L },
        { 'B', CubeOperation.B },
        { 'M', CubeOperation.M },
        { 'E', CubeOperation.E },
        { 'S', CubeOperation.S },

        { 'r', CubeOperation.r },
        { 'u', CubeOperation.u },
        { 'f', CubeOperation.f },
        { 'd', CubeOperation.d },
        { 'l', CubeOperation.l },
        { 'b', CubeOperation.b },

        { 'x', CubeOperation.x },
        { 'y', CubeOperation.y },
        { 'z', CubeOperation.z },
    };
    #endregion

    public CubeOperation[] Operations => _operations;

    private CubeOperation[] _operations;
    private string _maneuver;

    public void Init(string maneuver)
    {
        _maneuver = maneuver;
        _operations = ConvertStringToOperations(maneuver);
    }

    private static CubeOperation[] ConvertStringToOperations(string operationSequence)
    {
        var tokens = operationSequence.Split(' ');
        var operations = new List<CubeOperation>(tokens.Length);

        foreach (var token in tokens)
        {
            // Consecutive, leading or trailing spaces make empty tokens after Split, and these are
            // dropped.
            if (string.IsNullOrEmpty(token))
            {
                continue;
            }

            // Convert string to operation
            var character = token[0];
            // A first character missing from the map throws KeyNotFoundException, so the whole
            // parse fails.
            var operation = CharToOperationMap[character];

            // Suffixes shift the enum value: "R2" gives R + 1, any other two-character token such
            // as "R'" gives R + 2, and any three-character token gives R + 3. Tokens of other
            // lengths keep the base value.
            if (token.Length == 2)
            {
                if (token[1] == '2')
                {
                    operation = operation + 1;
                }
                else
                {
                    operation = operation + 2;
                }
            }
            else if (token.Length == 3)
            {
                operation = operation + 3;
            }

            operations.Add(operation);
        }
        return operations.ToArray();
    }

    /// <summary>
    /// Convert the maneuver in Htm to Qtm (Quarter Turn Metric).
    /// </summary>
    public static string ConvertHtmStringToQtmString(string htmString)
    {
        var tokens = htmString.Split(' ');
        var builder = new System.Text.StringBuilder();
        const string SEPERATER = " ";

        foreach (var token in tokens)
        {
            if (string.IsNullOrEmpty(token))
            {
                continue;
            }

            // Traced: "R" and "R'" stay as they are, "R2" and "R2'" both become "R R", and "R'2"
            // becomes "R' R'" since only its first two characters are repeated.
            if (token.Length == 1)
            {
                builder.Append(token);
            }
            else if (token[1] == '2')
            {
                builder.Append(token[0]);
                builder.Append(SEPERATER);
                builder.Append(token[0]);
            }
            else if (token.Length == 2)
            {
                builder.Append(token);
            }
            else
            {
                var prefix = token.Substring(0, 2);
                builder.Append(prefix);
                builder.Append(SEPERATER);
                builder.Append(prefix);
            }
            builder.Append(SEPERATER);
        }

        // Remove last space.
        if (builder.Length > 0)
        {
            // Drops the separator appended after the final token; an input of only spaces yields
            // an empty string.
            builder.Length -= 1;
        }

        return builder.ToString();
    }
}
