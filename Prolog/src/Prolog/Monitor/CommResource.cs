/*
 * Keeps a table of named communication channels and lets monitor tasks claim one channel from a
 * set of names, then free it again. CommResourceList holds the table behind a lock, and
 * CommResource.Release hands back to that list, so a channel is claimed through AcquireAnyOf and
 * later freed through Release.
 */
using System.Collections.Generic;
using System.Linq;

using Galsanor.Comms.Win;
using Galsanor.Comms.Connections;

namespace Prolog.Monitor
{
    public class CommResource
    {
        public readonly CommResourceList owner;
        public readonly ConnectionType type;
        public readonly Modem modem;

        public readonly string name;    // such as COM1, LPT2, or some modem name
        /// <summary>
        /// Null means free; it is set by AcquireAnyOf and cleared by Release, both under the list's
        /// lock.
        /// </summary>
        public MonitorTask occupiedBy;

        public CommResource(CommResourceList owner, ConnectionType type, string name, Modem modem)
        {
            this.type = type;
            this.owner = owner;
            this.name = name;
            this.modem = modem;
        }

        internal void Release()
        {
            owner.Release(this);
        }

    }

    public class CommResourceList
    {
        Dictionary<string, CommResource> rl = new Dictionary<string, CommResource>();

        internal void Add(CommResource res)
        {
            lock (rl)
            {
                // A channel with the same name is replaced, and the old object stays occupied if
                // it was.
                if (rl.ContainsKey(res.name))
                {
                    this.Remove(res.name);
                }
                rl.Add(res.name, res);
            }
        }
        internal void Remove(string resName)
        {
            lock (rl)
            {
                rl.Remove(resName);
            }
        }

        /// <summary>
        /// Called under the lock; null gives every channel, and unknown names are skipped.
        /// </summary>
        private CommResource[] getSubset(string[] resNames)
        {
            if (resNames == null)
                return rl.Values.ToArray();

            List<CommResource> ret = new List<CommResource>();
            foreach (string rn in resNames)
            {
                CommResource res;
                if (rl.TryGetValue(rn, out res))
                {
                    ret.Add(res);
                }
            }

            return ret.ToArray();
        }

        internal CommResourceAcquireResult AcquireAnyOf(MonitorTask mt, string[] resNames, out CommResource cr)
        {
            cr = null;

            lock (rl)
            {
                var subset = this.getSubset(resNames);

                if (subset.Length == 0)
                    return CommResourceAcquireResult.Unavailable;

                // A bus address may hold at most one channel of the subset: with COM1 held by a
                // task at address 5 and COM2 free, a task at address 5 gets Busy while one at
                // address 7 gets COM2.
                if (subset.Any(x => (x.occupiedBy != null) && x.occupiedBy.bus.address == mt.bus.address))
                    return CommResourceAcquireResult.Busy;

                // Picks the first free channel in the order of resNames.
                cr = subset.FirstOrDefault(x => (x.occupiedBy == null));
                if (cr != null)
                {
                    cr.occupiedBy = mt;
                }

                // Busy when every channel of the subset is held by tasks of other addresses.
                return cr != null ? CommResourceAcquireResult.OK : CommResourceAcquireResult.Busy;
            }
        }

        internal void Release(CommResource r)
        {
            lock (rl)
            {
                // The channel itself is freed: one replaced or removed by name is no longer in rl.
                r.occupiedBy = null;
            }
        }
    }
}
