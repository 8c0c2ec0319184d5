/*
 * Pool record holding one birthday string, which is both its primary key and its only searchable
 * field.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
    [Serializable]
    public class BirthdayData : AbstractData
    {
		[SerializeField]public string birthday;

        public override string PrimaryKey
        {
            get { return birthday; }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            bool ret = false;

            switch (searchObject)
            {
                case "birthday":
                    // Uses ordinal string equality, so a null obj matches only a null birthday,
                    // and a non-string obj throws InvalidCastException.
                    ret = ((string)obj == birthday) ? true : false;
                    break;
                default:
                    break;
            }

            return ret;
        }

    }
}
