/*
 * Resolves assemblies the runtime cannot find by loading them from resources embedded in the
 * executing assembly. Attach hooks ResolveAssembly to the current AppDomain's AssemblyResolve
 * event once. Each resolve request first checks a cache of names already known to be missing. It
 * then reuses a matching assembly already loaded in the domain. Only after that does it look the
 * name up in the name-to-resource tables, inflating that resource and any matching symbol resource
 * and loading them from bytes. The static constructor fills those tables before any member runs;
 * after that, the only state written is the miss cache, always under a lock, and the attach flag.
 */
namespace Costura
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    static class AssemblyLoader
    {
        /// <summary>
        /// Guards every read and write of nullCache, since AssemblyResolve can be raised on several
        /// threads at once; the lock covers only the cache lookups, not the loading itself.
        /// </summary>
        static object nullCacheLock = new object();
        /// <summary>
        /// Requested full names (e.Name exactly as given, not lowercased) for which no embedded
        /// resource was found; only key presence matters, the bool value is never read. Entries are
        /// never removed, so a name that misses once gets null straight from the cache for the life
        /// of the domain.
        /// </summary>
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a lowercase simple name, prefixed with the culture name and a dot for satellite
        /// assemblies, to the manifest resource name holding its bytes. Lookups use the default
        /// case-sensitive comparer, so keys must have exactly the form ReadFromEmbeddedResources
        /// builds.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same keys as assemblyNames but points at symbol resources; only some assemblies
        /// have an entry, and a missing entry just means the assembly loads without symbols.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        /// <summary>
        /// 0 until the first Attach call, then 1; it is an int rather than a bool so
        /// Interlocked.Exchange can swap it atomically.
        /// </summary>
        static int isAttached;

        /// <summary>
        /// Normalises a culture to its name so the comparison below treats a null culture and the
        /// invariant culture, whose Name is empty, as equal.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }

        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                if (!String.Equals(assembly.GetName().Name, name.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                if (!String.Equals(CultureToString(assembly.GetName().CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                return assembly;
            }

            return null;
        }

        /// <summary>
        /// Copies in 81920-byte chunks until Read returns 0, the end-of-stream signal; each Write
        /// uses only the count actually read, since a Read may return fewer bytes than the buffer
        /// holds.
        /// </summary>
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Opens a manifest resource by its full name. A name ending in .compressed is inflated
        /// completely into a MemoryStream, which the caller then owns and must dispose; the
        /// resource and deflate streams are closed when the using block exits, after their data has
        /// been copied. Any other name returns the raw resource stream.
        /// </summary>
        static Stream LoadStream(string fullName)
        {
            // GetExecutingAssembly is the assembly containing this class, so resources are looked
            // up there.
            var currentAssembly = Assembly.GetExecutingAssembly();
            if (fullName.EndsWith(".compressed"))
            {
                using (var compressedStream = currentAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    var memoryStream = new MemoryStream();
                    CopyTo(deflateStream, memoryStream);
                    // Without rewinding, the caller would start reading at the end and get no
                    // bytes.
                    memoryStream.Position = 0;
                    return memoryStream;
                }
            }

            return currentAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Translates a lookup key to a resource name through the given table; returns null when
        /// the key is absent, which callers treat as having no embedded copy.
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            if (resourceNames.TryGetValue(name, out var resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Reads into an array sized from stream.Length, so the stream must report its Length, as
        /// the MemoryStream from LoadStream does.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Builds the lookup key from the requested name and loads the assembly from its embedded
        /// bytes, with symbols when a symbol resource exists. Returns null when assemblyNames has
        /// no entry for the key, and in that case the symbol table is never consulted.
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Key example: a request for Foo.Resources with culture de becomes de.foo.resources;
            // only the simple name is lowercased, so a culture such as zh-CN keeps its casing in
            // the key.
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !String.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = requestedAssemblyName.CultureInfo.Name + "." + assemblyName;
            }
            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyName))
            {
                if (stream == null)
                {
                    return null;
                }

                assemblyData = ReadStream(stream);
            }
            // The symbol resource is optional: when present, Assembly.Load(byte[], byte[]) loads
            // the assembly together with its symbols; otherwise the assembly loads from its bytes
            // alone.
            using (var stream = LoadStream(symbolNames, assemblyName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }
            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// AssemblyResolve handler that returns the assembly for e.Name, or null so the runtime
        /// reports the failure. The order matters: the miss cache short-circuits names already
        /// known to be absent. An already-loaded match is returned before any embedded copy is
        /// loaded, because each Assembly.Load of a byte array creates a separate assembly whose
        /// types are distinct from those of an earlier load.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Errors cannot be written anywhere, as this code is run from the module initialiser, and needs to fail gracefully")]
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            // Parsing the display name gives the simple name, culture and flags used in the steps
            // below.
            var name = new AssemblyName(e.Name);

            var existingAssembly = ReadExistingAssembly(name);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, name);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // Recorded before the retargetable fallback, so the next request for the same
                    // name returns null from the cache without trying embedded resources or the
                    // fallback again.
                    nullCache[e.Name] = true;
                }

                // Only references flagged Retargetable get a second attempt through the runtime's
                // normal Assembly.Load by name.
                if ((name.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(name);
                }
            }

            return assembly;
        }

        /// <summary>
        /// Registers ResolveAssembly with the current domain. Interlocked.Exchange writes 1 and
        /// returns the previous value, so only the first caller, even among racing threads, sees 0
        /// and subscribes. Later calls return at once, so the handler is never added twice.
        /// </summary>
        public static void Attach()
        {
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// Runs before any static member of the class is used, so both tables are full by the time
        /// Attach or ResolveAssembly reads them. Add throws on a duplicate key, so each key may
        /// appear only once per table. Every value is its key prefixed with costura. and suffixed
        /// with .dll.compressed, or with .pdb.compressed in symbolNames; that suffix is what makes
        /// LoadStream inflate it.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("crashreporter.net", "costura.crashreporter.net.dll.compressed");
            // Assemblies with an entry in symbolNames are loaded with their symbols; the rest load
            // from bytes alone.
            symbolNames.Add("crashreporter.net", "costura.crashreporter.net.pdb.compressed");
            assemblyNames.Add("da.crashreporter.net.resources", "costura.da.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("de.crashreporter.net.resources", "costura.de.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.data.v21.2.resources", "costura.de.devexpress.data.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.pdf.v21.2.core.resources", "costura.de.devexpress.pdf.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.printing.v21.2.core.resources", "costura.de.devexpress.printing.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.sparkline.v21.2.core.resources", "costura.de.devexpress.sparkline.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.utils.v21.2.resources", "costura.de.devexpress.utils.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtrabars.v21.2.resources", "costura.de.devexpress.xtrabars.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtraeditors.v21.2.resources", "costura.de.devexpress.xtraeditors.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtragrid.v21.2.resources", "costura.de.devexpress.xtragrid.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtralayout.v21.2.resources", "costura.de.devexpress.xtralayout.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtranavbar.v21.2.resources", "costura.de.devexpress.xtranavbar.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtraprinting.v21.2.resources", "costura.de.devexpress.xtraprinting.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtrarichedit.v21.2.resources", "costura.de.devexpress.xtrarichedit.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtrascheduler.v21.2.core.resources", "costura.de.devexpress.xtrascheduler.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtrascheduler.v21.2.resources", "costura.de.devexpress.xtrascheduler.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtratreelist.v21.2.resources", "costura.de.devexpress.xtratreelist.v21.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtrawizard.v21.2.resources", "costura.de.devexpress.xtrawizard.v21.2.resources.dll.compressed");
            assemblyNames.Add("devexpress.data.desktop.v21.2", "costura.devexpress.data.desktop.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.data.v21.2", "costura.devexpress.data.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.images.v21.2", "costura.devexpress.images.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.pdf.v21.2.core", "costura.devexpress.pdf.v21.2.core.dll.compressed");
            assemblyNames.Add("devexpress.pdf.v21.2.drawing", "costura.devexpress.pdf.v21.2.drawing.dll.compressed");
            assemblyNames.Add("devexpress.printing.v21.2.core", "costura.devexpress.printing.v21.2.core.dll.compressed");
            assemblyNames.Add("devexpress.sparkline.v21.2.core", "costura.devexpress.sparkline.v21.2.core.dll.compressed");
            assemblyNames.Add("devexpress.utils.v21.2", "costura.devexpress.utils.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtrabars.v21.2", "costura.devexpress.xtrabars.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtraeditors.v21.2", "costura.devexpress.xtraeditors.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtragrid.v21.2", "costura.devexpress.xtragrid.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtralayout.v21.2", "costura.devexpress.xtralayout.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtranavbar.v21.2", "costura.devexpress.xtranavbar.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtraprinting.v21.2", "costura.devexpress.xtraprinting.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtrarichedit.v21.2", "costura.devexpress.xtrarichedit.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtrascheduler.v21.2.core.desktop", "costura.devexpress.xtrascheduler.v21.2.core.desktop.dll.compressed");
            assemblyNames.Add("devexpress.xtrascheduler.v21.2.core", "costura.devexpress.xtrascheduler.v21.2.core.dll.compressed");
            assemblyNames.Add("devexpress.xtrascheduler.v21.2", "costura.devexpress.xtrascheduler.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtratreelist.v21.2", "costura.devexpress.xtratreelist.v21.2.dll.compressed");
            assemblyNames.Add("devexpress.xtrawizard.v21.2", "costura.devexpress.xtrawizard.v21.2.dll.compressed");
            assemblyNames.Add("entityframework", "costura.entityframework.dll.compressed");
            assemblyNames.Add("entityframework.sqlserver", "costura.entityframework.sqlserver.dll.compressed");
            assemblyNames.Add("es.crashreporter.net.resources", "costura.es.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.data.v21.2.resources", "costura.es.devexpress.data.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.pdf.v21.2.core.resources", "costura.es.devexpress.pdf.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.printing.v21.2.core.resources", "costura.es.devexpress.printing.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.sparkline.v21.2.core.resources", "costura.es.devexpress.sparkline.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.utils.v21.2.resources", "costura.es.devexpress.utils.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtrabars.v21.2.resources", "costura.es.devexpress.xtrabars.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtraeditors.v21.2.resources", "costura.es.devexpress.xtraeditors.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtragrid.v21.2.resources", "costura.es.devexpress.xtragrid.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtralayout.v21.2.resources", "costura.es.devexpress.xtralayout.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtranavbar.v21.2.resources", "costura.es.devexpress.xtranavbar.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtraprinting.v21.2.resources", "costura.es.devexpress.xtraprinting.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtrarichedit.v21.2.resources", "costura.es.devexpress.xtrarichedit.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtrascheduler.v21.2.core.resources", "costura.es.devexpress.xtrascheduler.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtrascheduler.v21.2.resources", "costura.es.devexpress.xtrascheduler.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtratreelist.v21.2.resources", "costura.es.devexpress.xtratreelist.v21.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtrawizard.v21.2.resources", "costura.es.devexpress.xtrawizard.v21.2.resources.dll.compressed");
            assemblyNames.Add("fastreport.bars", "costura.fastreport.bars.dll.compressed");
            assemblyNames.Add("fastreport.compat", "costura.fastreport.compat.dll.compressed");
            assemblyNames.Add("fastreport.editor", "costura.fastreport.editor.dll.compressed");
            assemblyNames.Add("fr.crashreporter.net.resources", "costura.fr.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("iradius", "costura.iradius.dll.compressed");
            symbolNames.Add("iradius", "costura.iradius.pdb.compressed");
            assemblyNames.Add("it.crashreporter.net.resources", "costura.it.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.data.v21.2.resources", "costura.ja.devexpress.data.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.pdf.v21.2.core.resources", "costura.ja.devexpress.pdf.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.printing.v21.2.core.resources", "costura.ja.devexpress.printing.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.sparkline.v21.2.core.resources", "costura.ja.devexpress.sparkline.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.utils.v21.2.resources", "costura.ja.devexpress.utils.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtrabars.v21.2.resources", "costura.ja.devexpress.xtrabars.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtraeditors.v21.2.resources", "costura.ja.devexpress.xtraeditors.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtragrid.v21.2.resources", "costura.ja.devexpress.xtragrid.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtralayout.v21.2.resources", "costura.ja.devexpress.xtralayout.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtranavbar.v21.2.resources", "costura.ja.devexpress.xtranavbar.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtraprinting.v21.2.resources", "costura.ja.devexpress.xtraprinting.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtrarichedit.v21.2.resources", "costura.ja.devexpress.xtrarichedit.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtrascheduler.v21.2.core.resources", "costura.ja.devexpress.xtrascheduler.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtrascheduler.v21.2.resources", "costura.ja.devexpress.xtrascheduler.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtratreelist.v21.2.resources", "costura.ja.devexpress.xtratreelist.v21.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtrawizard.v21.2.resources", "costura.ja.devexpress.xtrawizard.v21.2.resources.dll.compressed");
            assemblyNames.Add("ko.crashreporter.net.resources", "costura.ko.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("galsanor", "costura.galsanor.dll.compressed");
            symbolNames.Add("galsanor", "costura.galsanor.pdb.compressed");
            assemblyNames.Add("galsanor.wincomms", "costura.galsanor.wincomms.dll.compressed");
            symbolNames.Add("galsanor.wincomms", "costura.galsanor.wincomms.pdb.compressed");
            assemblyNames.Add("galsanor.winutils", "costura.galsanor.winutils.dll.compressed");
            symbolNames.Add("galsanor.winutils", "costura.galsanor.winutils.pdb.compressed");
            assemblyNames.Add("nl.crashreporter.net.resources", "costura.nl.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("nlog", "costura.nlog.dll.compressed");
            assemblyNames.Add("pl.crashreporter.net.resources", "costura.pl.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("ru.crashreporter.net.resources", "costura.ru.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.data.v21.2.resources", "costura.ru.devexpress.data.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.pdf.v21.2.core.resources", "costura.ru.devexpress.pdf.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.printing.v21.2.core.resources", "costura.ru.devexpress.printing.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.sparkline.v21.2.core.resources", "costura.ru.devexpress.sparkline.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.utils.v21.2.resources", "costura.ru.devexpress.utils.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtrabars.v21.2.resources", "costura.ru.devexpress.xtrabars.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtraeditors.v21.2.resources", "costura.ru.devexpress.xtraeditors.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtragrid.v21.2.resources", "costura.ru.devexpress.xtragrid.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtralayout.v21.2.resources", "costura.ru.devexpress.xtralayout.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtranavbar.v21.2.resources", "costura.ru.devexpress.xtranavbar.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtraprinting.v21.2.resources", "costura.ru.devexpress.xtraprinting.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtrarichedit.v21.2.resources", "costura.ru.devexpress.xtrarichedit.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtrascheduler.v21.2.core.resources", "costura.ru.devexpress.xtrascheduler.v21.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtrascheduler.v21.2.resources", "costura.ru.devexpress.xtrascheduler.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtratreelist.v21.2.resources", "costura.ru.devexpress.xtratreelist.v21.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtrawizard.v21.2.resources", "costura.ru.devexpress.xtrawizard.v21.2.resources.dll.compressed");
            assemblyNames.Add("sv.crashreporter.net.resources", "costura.sv.crashreporter.net.resources.dll.compressed");
            assemblyNames.Add("system.data.sqlite", "costura.system.data.sqlite.dll.compressed");
            assemblyNames.Add("system.data.sqlite.ef6", "costura.system.data.sqlite.ef6.dll.compressed");
            assemblyNames.Add("system.data.sqlite.linq", "costura.system.data.sqlite.linq.dll.compressed");
            assemblyNames.Add("tr.crashreporter.net.resources", "costura.tr.crashreporter.net.resources.dll.compressed");
            // This key has upper-case letters because its culture part comes from
            // CultureInfo.Name, which ReadFromEmbeddedResources does not lowercase; the key must
            // keep this casing to match.
            assemblyNames.Add("zh-CN.crashreporter.net.resources", "costura.zh-CN.crashreporter.net.resources.dll.compressed");
        }
    }
}
