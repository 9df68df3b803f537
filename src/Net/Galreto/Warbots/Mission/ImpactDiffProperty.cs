/*
 * Flags each field written through the overridden setters, so a delta shows which impact fields
 * arrived. The transformer reads a binary list of records, each a local id, a key, an int value
 * and an account id, into pooled objects. Records with the same local id merge into one object. An
 * object is dropped when a record's account id differs from the current player's. The constructors
 * write the backing fields directly and leave every flag false.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
    public class ImpactDiffProperty : ImpactProperty
    {
        /// <summary>
        /// DirtyId tracks LocalId and DirtyType tracks Id.
        /// </summary>
        public bool DirtyId;
        public bool DirtyType;
        public bool DirtyTimeLeft;
        public bool DirtyCount;
        public bool DirtyCooldown;

        public ImpactDiffProperty(byte localId, string id, int timeLeft, int count, int cooldown)
        {
            _localId = localId;
            _id = id;
            _timeLeft = timeLeft;
            _count = count;
            _cooldown = cooldown;
        }

        public ImpactDiffProperty()
        {
        }

        public override byte LocalId
        {
            get { return _localId; }
            set
            {
                _localId = value;
                DirtyId = true;
            }
        }

        public override string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                DirtyType = true;
            }
        }

        public override int TimeLeft
        {
            get { return _timeLeft; }
            set
            {
                _timeLeft = value;
                DirtyTimeLeft = true;
            }
        }

        public override int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                DirtyCount = true;
            }
        }

        public override int Cooldown
        {
            get { return _cooldown; }
            set
            {
                _cooldown = value;
                DirtyCooldown = true;
            }
        }
    }

    public class ImpactDiffPropertyTransformer
    {
        private static readonly ObjectPool<ImpactDiffProperty> ObjectsPool = new ObjectPool<ImpactDiffProperty>(2);

        public static List<ImpactDiffProperty> ToObject(byte[] binaryData)
        {
            return ToObject(binaryData, 0);
        }

        public static List<ImpactDiffProperty> ToObject(byte[] binaryData, int offset)
        {
            // A first byte of 1 ends parsing with null. Otherwise the same two bytes at offset are
            // read as the record count.
            if (binaryData[offset] == (byte) 1)
                return null;

            var results = new List<ImpactDiffProperty>();

            var listSize =
                Deserializator.ReadShort(binaryData, offset);
            // offs is relative to offset and starts past the two-byte count.
            var offs = 2;
            for (var i = 0; i < listSize; i++)
            {
                // Each record opens with a one-byte local id and a one-byte key. Keys 6, 7 and 8
                // each add a 4-byte int and an 8-byte account id, 14 bytes in all, so three such
                // records span 2+3*14=44 bytes. Any other key advances only the 2 header bytes.
                var id = Deserializator.ReadByte(binaryData, offset + offs);
                ++offs;
                // An object already removed for an account mismatch is no longer in results, so a
                // later record with that id takes a fresh pooled object.
                var impaq = results.Find(p => p.LocalId == id);
                if (impaq == null)
                {
                    impaq = ObjectsPool.Get();
                    results.Add(impaq);
                    // Setting LocalId through the property also sets DirtyId.
                    impaq.LocalId = id;
                }
                var key =
                    Deserializator.ReadByte(binaryData, offset + offs);
                ++offs;
                switch (key)
                {
                    case 6:
                        impaq.Cooldown = Deserializator.ReadInteger(binaryData, offset + offs);
                        offs += 4;
                        // The account id is skipped whether or not the object is removed, which
                        // keeps the following offsets aligned.
                        if (PlayerContext.Account.Id != Deserializator.ReadLong(binaryData, offset + offs))
                            results.Remove(impaq);
                        offs += 8;
                        break;
                    case 7:
                        impaq.TimeLeft = Deserializator.ReadInteger(binaryData, offset + offs);
                        offs += 4;
                        if (PlayerContext.Account.Id != Deserializator.ReadLong(binaryData, offset + offs))
                            results.Remove(impaq);
                        offs += 8;

                        break;
                    case 8:
                        impaq.Count = Deserializator.ReadInteger(binaryData, offset + offs);
                        offs += 4;
                        if (PlayerContext.Account.Id != Deserializator.ReadLong(binaryData, offset + offs))
                            results.Remove(impaq);
                        offs += 8;

                        break;
                }
            }
            return results;
        }
    }
}
