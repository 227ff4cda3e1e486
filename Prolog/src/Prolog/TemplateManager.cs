using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Galsanor.Utils;
using Prolog.Properties;

namespace Prolog
{
    /// <summary>
    /// Collection of installed report templates.
    /// </summary>
    public class TemplateManager
    {
        //shared part
        #region static //---------------------------

        private static Dictionary<string, Template> tDict;
        private static SyncBindingList<Template> templates;

        public const string TEMPLATES_DIR_NAME = "ReportTemplates";
        /// <summary>
        /// TEMPLATE_EXT is set before Reload because loadDir builds its file mask from it. In the
        /// other order the mask would be just "*" and would match every file. A user template with
        /// an installed template's id is refused here as in Reload, and the manager keeps what loaded.
        /// </summary>
        static TemplateManager()
        {
            TEMPLATE_EXT = ".prx";
            try { Reload(); } catch (System.ArgumentException) { }
        }

        public static SyncBindingList<Template> Templates
        {
            get
            {
                if (templates == null) Reload();
                return templates;
            }
        }
        public static string TEMPLATE_EXT;

        public static string LGK_TEMPLATES_DIR { get { return Path.Combine(Globals.exeDir, TEMPLATES_DIR_NAME); } }
        public static string USER_TEMPLATES_DIR { get { return Path.Combine(Globals.appDataDir, TEMPLATES_DIR_NAME); } }

        private static void loadDir(string path) {
            if (Directory.Exists(path)) {
                var di = new DirectoryInfo(path);
                foreach (var fi in di.GetFiles("*" + TEMPLATE_EXT)) {
                    Add(new Template(fi.FullName));
                }
            }
        }

        /// <summary>
        /// Installed templates load first and user templates second. Add uses Dictionary.Add, so a
        /// user template with the same id as an installed one throws ArgumentException and stops
        /// the reload part-way.
        /// </summary>
        public static void Reload()
        {
            tDict = new Dictionary<string, Template>();
            // The old list is emptied so that anything still bound to it sees no stale templates.
            if (templates != null) templates.Clear();
            templates = new SyncBindingList<Template>();
            loadDir(LGK_TEMPLATES_DIR);
            loadDir(USER_TEMPLATES_DIR);
        }

        internal static void Remove(Template rt) {
            tDict.Remove(rt.id);
            templates.Remove(rt);
        }
        /// <summary>
        /// The lookup key is the template id. Returns null when there is no match.
        /// </summary>
        public static Template Find(string name) {
            Template result;
            if (tDict.TryGetValue(name, out result)) return result;
            else return null;
        }
        /// <summary>
        /// The dictionary and the list are kept in step. A duplicate id throws before the list is
        /// changed.
        /// </summary>
        internal static void Add(Template newt) {
            tDict.Add(newt.id, newt);
            templates.Add(newt);
        }

        /// <summary>
        /// Renames a template's file to newName (its new id) in its place in the list; the nodes'
        /// bindings follow it. The bindings go first, so a rename they refuse changes nothing.
        /// </summary>
        public static void Rename(Template t, string newName)
        {
            if (Find(newName) != null)
                throw new System.Exception("шаблон '" + newName + "' уже есть");
            var newFile = Path.Combine(Path.GetDirectoryName(t.FileName), newName + TEMPLATE_EXT);
            TemplateRenamed(t.id, newName);
            File.Move(t.FileName, newFile);
            var newt = new Template(newFile);
            tDict.Remove(t.id);
            tDict.Add(newt.id, newt);
            templates[templates.IndexOf(t)] = newt;
        }

        /// <summary>
        /// Обновляет привязку шаблонов к разделам, когда шаблоны переименовываются.
        /// </summary>
        internal static void TemplateRenamed(string oldName, string newName)
        {
            // Only bindings equal to oldName are rewritten. All of them are saved in one
            // SaveChanges call.
            using (var ctx = new DbServices.PrologContext()) {
                var bindings = from x in ctx.NodeTemplateBindings
                               where x.templateName == oldName
                               select x;
                foreach (var b in bindings) {
                    b.templateName = newName;
                    ctx.Entry(b).State = EntityState.Modified;
                }
                ctx.SaveChanges();
            }
        }
        #endregion //static -----------------------
    }
}
