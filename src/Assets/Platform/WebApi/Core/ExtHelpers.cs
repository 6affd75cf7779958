/*
 * Extension helpers for the web API layer: two read a property's name from an expression lambda,
 * one reads a currency balance from a wallet dictionary with a zero fallback, and the rest wrap a
 * string in a Unity rich-text color tag for log or UI text.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using UnityEngine;

namespace Assets.Platform.WebApi.Core
{
    public static class ExtHelpers
    {
        /// <summary>
        /// Works only when the lambda body is a member access: for () =&gt; player.Name it returns
        /// "Name", while a method call or constant body throws ArgumentException.
        /// </summary>
        public static string GetPropertyName<T>(this Expression<Func<T>> propertyLambda)
        {
            var memberExpression = propertyLambda.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new System.ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");
            }
            return memberExpression.Member.Name;
        }
        /// <summary>
        /// Same idea for a lambda with a parameter, e.g. x =&gt; x.Level returns "Level"; the body
        /// is expected to be a member access.
        /// </summary>
        public static string GetPropertyName<TSource, TProperty>(this Expression<Func<TSource, TProperty>> propertyLambda)
        {
            var memberExpression = propertyLambda.Body as MemberExpression;
            return memberExpression.Member.Name;
        }
        /// <summary>
        /// Returns 0 both for a null wallet and for a currency id that is not a key, so a missing
        /// entry looks the same as a zero balance.
        /// </summary>
        public static decimal GetWalletValue(this Dictionary<string, decimal> wallet, string currencyId)
        {
            if (wallet != null)
            {
                decimal value;
                if (wallet.TryGetValue(currencyId, out value))
                {
                    return value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Each ToColor method puts the text inside a rich-text color tag, e.g. "Hi".ToColorAqua()
        /// gives "&lt;color=aqua&gt;Hi&lt;/color&gt;"; a null string gives an empty tag pair.
        /// </summary>
        public static string ToColorAqua(this string str)
        {
            return "<color=aqua>" + str + "</color>";
        }
        public static string ToColorCyan(this string str)
        {
            return "<color=cyan>" + str + "</color>";
        }

        public static string ToColorBlack(this string str)
        {
            return "<color=black>" + str + "</color>";
        }
        public static string ToColorBlue(this string str)
        {
            return "<color=blue>" + str + "</color>";
        }

        public static string ToColorBrown(this string str)
        {
            return "<color=brown>" + str + "</color>";
        }

        public static string ToColorGreen(this string str)
        {
            return "<color=green>" + str + "</color>";
        }

        public static string ToColorYellow(this string str)
        {
            return "<color=yellow>" + str + "</color>";
        }

        public static string ToColorMagenta(this string str)
        {
            return "<color=magenta>" + str + "</color>";
        }

        public static string ToColorRed(this string str)
        {
            return "<color=red>" + str + "</color>";
        }

        public static string ToColorNavy(this string str)
        {
            return "<color=navy>" + str + "</color>";
        }

        public static string ToColorWhite(this string str)
        {
            return "<color=white>" + str + "</color>";
        }

        public static string ToColorTeal(this string str)
        {
            return "<color=teal>" + str + "</color>";
        }
    }
}
