/*
 * Default WWWFactory parser; returns the response body as the WWW object's text.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Http.WWWDefault
{
    public class WWWParser : WWWFactory.AbstractParser
    {
        public override string ParseToString(WWW www)
        {
            var str = www.text;

            return str;
        }
    }
}
