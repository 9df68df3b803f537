/*
 * Holds one impact's state: a byte local id, a string id, remaining time, count and cooldown. The
 * virtual properties over protected fields let subclasses hook the setters. ImpactStateTransformer
 * builds one pooled entry per element of an SFS array and drops entries tagged with another
 * account.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

namespace Net.Galreto.Warbots.Mission
{
    public class ImpactProperty
    {
        protected byte _localId;
        protected string _id;
        protected int _timeLeft;
        protected int _count;
        protected int _cooldown;

        public ImpactProperty(byte localId, string id, int timeLeft, int count, int cooldown)
        {
            _localId = localId;
            _id = id;
            _timeLeft = timeLeft;
            _count = count;
            _cooldown = cooldown;
        }

        public ImpactProperty()
        {
        }

        public virtual byte LocalId
        {
            get { return _localId; }
            set { _localId = value; }
        }

        public virtual string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual int TimeLeft
        {
            get { return _timeLeft; }
            set { _timeLeft = value; }
        }

        public virtual int Cooldown
        {
            get { return _cooldown; }
            set { _cooldown = value; }
        }

        public virtual int Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }

    public class ImpactStateTransformer
    {
        private static readonly ObjectPool<ImpactProperty> ObjectsPool = new ObjectPool<ImpactProperty>(2);

        public static List<ImpactProperty> ToObject(ISFSArray msg)
        {
            // A null or empty array yields null rather than an empty list.
            if (msg == null || msg.Size() <= 0)
                return null;

            var results = new List<ImpactProperty>();

            for (var i = 0; i < msg.Size(); i++)
            {
                var obj = msg.GetSFSObject(i);

                // The entry joins the list before it is filled and is removed afterwards if its
                // account does not match.
                var impaq = ObjectsPool.Get();
                results.Add(impaq);

                impaq.LocalId = obj.GetByte("localId");
                impaq.Id = obj.GetUtfString("id");
                // These short values are widened to int.
                impaq.TimeLeft = obj.GetShort("timeLeft");
                impaq.Count = obj.GetShort("count");
                impaq.Cooldown = obj.GetShort("cooldown");
				// Entries without an accountId key are kept. Entries that have one are kept only
				// when it matches PlayerContext.Account.Id.
				if ( obj.ContainsKey ( "accountId" ) ) {
	                if (obj.GetLong("accountId") != PlayerContext.Account.Id)
	                    results.Remove(impaq);
				}
            }
            return results;
        }
    }
}
