/*
 * Mutable holder that groups one meter with its parameter snapshot and reference, vital info,
 * archives keyed by type, and total tags.
 */
using System.Collections.Generic;
using Galsanor.Meters;

namespace Prolog
{
    public class MeterData
    {
        public Meter meter;
		public MtrParamsSnapshot bd;
		public MtrParamsSnapshotReference bdRef;
		public VitalInfo info = new VitalInfo();
		public Dictionary<ArchiveType, Archive> archives = new Dictionary<ArchiveType, Archive>();
        public List<DataTag> totalTags;
	}
}
