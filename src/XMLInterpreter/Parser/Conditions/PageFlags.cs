/*
 * Page attribute with Priority 1 that splits the page's flag attribute on underscores into
 * interpreter.Flags and applies the auto, invisible and disabled flags to the interpreter.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;

namespace MimeDex.EventSystem {
    public class PageFlags : IPageAttribute {
        public const string AUTO = "auto";
        public const string DISABLED = "disabled";
        public const string INVISIBLE = "invisible";
        public const string FIXED = "fixed";
        public const string CONTACT = "contact";
        public const string PARALLEL = "parallel";
        public const string DISTANCE = "distance";

        /// <summary>
        /// All seven recognised flag names; Evaluate itself stores any non-empty name, known or
        /// not.
        /// </summary>
        public static readonly string[] FLAGS = { AUTO, DISABLED, INVISIBLE, FIXED, CONTACT, PARALLEL, DISTANCE};

        #region IPageAttribute implementation
        public int Priority {
            get {
                return 1;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var flag = page.Attributes["flag"];
            if(flag == null) {
                // Clearing here stops a previous page's flags from lingering when this page has
                // none; Visible is left unchanged on this path.
                interpreter.Flags.Clear();
                return false;
            }

            // e.g. "auto_invisible" gives Flags {auto, invisible}, sets State to Auto unless it is
            // already Running, and sets Visible to false; empty pieces, such as between the two
            // underscores in "auto__fixed", are skipped.
            var flags = flag.InnerText.Split('_');
            interpreter.Flags.Clear();
            interpreter.Visible = true;

            foreach(var f in flags) {
                if (!f.IsNullOrEmpty()) {
                    interpreter.Flags.Add(f);
                    // Only auto, invisible and disabled change the interpreter here; the other
                    // names are only recorded in Flags.
                    switch (f) {
                        case AUTO:
                            // continue moves on to the next flag so a running interpreter is not
                            // switched back to Auto; the flag has already been added.
                            if (interpreter.State == XMLInterpreter.StateMachine.Running)
                                continue;

                            interpreter.State = XMLInterpreter.StateMachine.Auto;
                            break;
                        case INVISIBLE:
                            interpreter.Visible = false;
                            break;
                        case DISABLED:
                            interpreter.SetInteractible(false);
                            break;

                    }   
                }
            }
            return true;
        }

        #endregion
    }
}
