/*
 * Sets up the plugin when Grasshopper loads it and controls the order in which its components
 * solve. PriorityLoad registers the category short name and symbol and hooks document add and
 * remove events to one shared ggGHEventHandler. It aborts loading when the paired Rhino plugin is
 * not present. For each document the handler hooks solution start and end, and it points ggGHUtil
 * at the database matching the document's runtime id. At solution start, selected components are
 * locked into stage lists; each solution end unlocks one stage and schedules another solution
 * until none remain. All handler state is static, so it is shared across documents.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;
using Rhino.Geometry;
using Grasshopper;
using DALSALIO;
using Rhino;
namespace DALSALIO.GH
{

    /// <summary>
    /// As a GH_AssemblyPriority, PriorityLoad runs when Grasshopper loads this assembly, and its
    /// return value decides whether loading continues.
    /// </summary>
    public class ggGHInit : GH_AssemblyPriority
    {

        /// <summary>
        /// Single handler instance whose methods are subscribed to every document's events.
        /// </summary>
        internal static ggGHEventHandler mEH = new ggGHEventHandler();

        public override GH_LoadingInstruction PriorityLoad()
        {
            try
            {
                Instances.ComponentServer.AddCategoryShortName(ggGH.mGHCat, "SA");
                Instances.ComponentServer.AddCategorySymbolName(ggGH.mGHCat, 'A');
                Instances.DocumentServer.DocumentAdded += new GH_DocumentServer.DocumentAddedEventHandler(mEH.OnDocumentAdded);
                Instances.DocumentServer.DocumentRemoved += new GH_DocumentServer.DocumentRemovedEventHandler(mEH.OnDocumentRemoved);
                
                // Loading only proceeds when Rhino can supply the plugin object for this id.
                // Otherwise the user is told and loading is aborted.
                Guid source = ggPluginAssembly.mPlugInID;

                if (RhinoApp.GetPlugInObject(source) == null)
                {
                    System.Windows.Forms.MessageBox.Show("XX Rhino Plugin " + ggAssembly.mName + " not loaded, refer http://www.plugins.example/installing " + source);
                    return GH_LoadingInstruction.Abort;
                }
                return GH_LoadingInstruction.Proceed;
            }
            catch (Exception e)
            {
                // Any exception during setup shows its message and stack trace, then falls through
                // to Abort.
                System.Windows.Forms.MessageBox.Show("Error in establishing " + ggAssembly.mName + ", please contact Sam.  " + e.Message + " " + e.StackTrace);
            }
            return GH_LoadingInstruction.Abort;
        }
    }

  
    /// <summary>
    /// Event handler that stages solutions and keeps ggGHUtil's database in step with the active
    /// document.
    /// </summary>
    class ggGHEventHandler
    {


        /// <summary>
        /// True while a staged sequence is running. While it is set, OnSolutionStart does not
        /// rebuild the stages, so the solutions scheduled by OnSolutionEnd run the released
        /// components instead of locking them again.
        /// </summary>
        internal static bool mPartSolution = false;
        /// <summary>
        /// Global switch changed by ggGHComp.enableSSI. When false, solution staging is skipped and
        /// ggGHComp.SolveInstance reports an error.
        /// </summary>
        internal static bool mEnabled = true;
        internal static bool mDocClosed = false;
        internal static bool mInitialized = false;
        /// <summary>
        /// Stage lists. OnSolutionEnd releases them in the order first, second, reports, solvers,
        /// one stage per solution end.
        /// </summary>
        internal static List<GH_Component> import = new List<GH_Component>();
        internal static List<GH_Component> first = new List<GH_Component>();
        internal static List<GH_Component> second = new List<GH_Component>();
        internal static List<GH_Component> reports = new List<GH_Component>();
        internal static List<GH_Component> solvers = new List<GH_Component>();
        
        /// <summary>
        /// Component type ids whose instances join the first stage together with every
        /// ggFindSectionProperty. Ids in mSolveIds join the solvers stage.
        /// </summary>
        internal static System.Collections.Generic.HashSet<Guid> mFirstIds = new System.Collections.Generic.HashSet<Guid>();
        internal static System.Collections.Generic.HashSet<Guid> mSolveIds = new System.Collections.Generic.HashSet<Guid>();        
        public static void Initialize()
        {
            mFirstIds.Add(new DALSALIO.GH.Structure.ggCreateOrFindNodeAtts().ComponentGuid);
            mFirstIds.Add(new DALSALIO.GH.Structure.ggCreateOrFindNodeAttsSS().ComponentGuid);
            mFirstIds.Add(new DALSALIO.GH.Structure.ggCreateOrFindNodeSS2().ComponentGuid);

        }
        /// <summary>
        /// Runs before each solution. Staging is only done when no staged sequence is already in
        /// progress.
        /// </summary>
        public void OnSolutionStart(object sender, GH_SolutionEventArgs e)
        {
            if (!mInitialized) Initialize();
            if (!mEnabled) return;
            if (!mPartSolution)
            {
                bool allset = true;
                Guid secondId = new DALSALIO.GH.Structure.ggFindSectionProperty().ComponentGuid;

                Guid nosolveOrder = Guid.Empty;
                import.Clear();
                first.Clear();
                second.Clear();
                solvers.Clear();
                reports.Clear();

                List<ggGHComp> ggComps = new List<ggGHComp>();

                // Collects the unlocked ggGHComps. If any of them is not yet computed, the stages
                // must be rebuilt.
                foreach (IGH_DocumentObject doco in e.Document.Objects)
                {
                    GH_Component comp = doco as GH_Component;
                    if (comp != null && !comp.Locked)
                    {
                        ggGHComp ggComp = comp as ggGHComp;
                        if (ggComp != null)
                        {
                            ggComps.Add(ggComp);
                            if (comp.Phase != GH_SolutionPhase.Computed) allset = false; 
                        }
                    }
                }
                // Components that match no stage stay unlocked and compute in this solution.
                // Matching ones are locked so this solution skips them.
                if (!allset)
                {
                    foreach (GH_Component comp in ggComps)
                    {
                        if (!comp.Locked)
                        {
                            if (comp.ComponentGuid == nosolveOrder) import.Add(comp);
                            else
                            {
                                DALSALIO.GH.Structure.ggFindSectionProperty sectionFinder = comp as DALSALIO.GH.Structure.ggFindSectionProperty;
                                
                                if (sectionFinder != null)
                                {
                                    // Setting mPartSolution tells OnSolutionEnd that locked
                                    // components are waiting to be released.
                                    first.Add(comp); comp.Locked = true; mPartSolution = true;
                                } else if (mFirstIds.Contains(comp.ComponentGuid))
                                {
                                    first.Add(comp); comp.Locked = true; mPartSolution = true;
                                }
                                else if (mSolveIds.Contains(comp.ComponentGuid))
                                {
                                    solvers.Add(comp); comp.Locked = true; mPartSolution = true;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Releases one stage per call by unlocking its components, expiring them and scheduling a
        /// new solution at once. Example: with two section finders in first and one component in
        /// solvers, solution 1 computes everything else. Its end releases first; solution 2
        /// computes them and its end releases solvers. Solution 3 computes the solvers, and its end
        /// finds every list empty and clears mPartSolution.
        /// </summary>
        public void OnSolutionEnd(object sender, GH_SolutionEventArgs e)
        {
            if (mPartSolution)
            {
                if (import.Count > 0)
                {
                    foreach (GH_Component comp in first) { comp.Locked = false; comp.ExpireSolution(false); }
                    import.Clear();
                    e.Document.ScheduleSolution(0);
                }
                if (first.Count > 0)
                {
                    foreach (GH_Component comp in first) { comp.Locked = false; comp.ExpireSolution(false); }
                    first.Clear();
                    e.Document.ScheduleSolution(0);
                }
                else if (second.Count > 0)
                {
                    foreach (GH_Component comp in second) { comp.Locked = false; comp.ExpireSolution(false); }
                    second.Clear();
                    e.Document.ScheduleSolution(0);
                }
                else if (reports.Count > 0)
                {
                    foreach (GH_Component comp in reports) { comp.Locked = false; comp.ExpireSolution(false); }
                    reports.Clear();
                    e.Document.ScheduleSolution(0);
                } else if (solvers.Count > 0)
                {
                    foreach (GH_Component comp in solvers) { comp.Locked = false; comp.ExpireSolution(false); }
                    solvers.Clear();
                    e.Document.ScheduleSolution(0);
                }
                else
                {
                    mPartSolution = false;
                }
            }
        }


        /// <summary>
        /// The canvas DocumentChanged event is subscribed only once, on the first document added.
        /// </summary>
        private bool mInitDocChangedRequired = true;
        internal ggGHEventHandler()
        { }
        /// <summary>
        /// Switches ggGHUtil to the database of the document now shown on the canvas, keyed by its
        /// runtime id.
        /// </summary>
        public void OnDocumentChanged(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e)
        {
            if (e.NewDocument != null)
            {
                ulong uuid = e.NewDocument.RuntimeID;
                ggGHUtil.changeDatabase(uuid);
            }

        }

        /// <summary>
        /// Each new document gets its database selected and its solution events routed to the
        /// staging handlers.
        /// </summary>
        public void OnDocumentAdded(GH_DocumentServer sender, GH_Document doc)
        {
            mDocClosed = false;

            if (mInitDocChangedRequired)
            {
                Grasshopper.Instances.ActiveCanvas.DocumentChanged += OnDocumentChanged;
                mInitDocChangedRequired = false;
            }
            ulong uuid = doc.RuntimeID;
            ggGHUtil.changeDatabase(uuid);
            doc.SolutionStart += OnSolutionStart;
            doc.SolutionEnd += OnSolutionEnd;

             
        }

        /// <summary>
        /// This event handler will be called if a new Grasshopper Document 
        /// is removed from the Grasshopper Documents collection. All Grasshopper
        /// Documents are listed in Instances.DocumentServer.
        /// </summary>
        public void OnDocumentRemoved(GH_DocumentServer sender, GH_Document doc)
        {
            // Clears the output data of every component in the closing document, then closes its
            // database.
            mDocClosed = true;

            GH_Component comp;
            foreach (IGH_DocumentObject obj in doc.Objects)
            {
                comp = obj as GH_Component;
                if (comp != null) comp.ClearData();
            }
            {
                ulong uuid = doc.RuntimeID;
                ggGHUtil.closeDatabase(uuid);
            }
        }
        #region experimental 
        /// <summary>
        /// Refreshes scales through GGRhino.setScales when a Rhino document property changes.
        /// </summary>
        public void RhinoDocPropChange(object sender, Rhino.DocumentEventArgs e)
        {
             
            DALSALIO.DALSALIORhino.GGRhino.setScales();
        }
        #endregion
    }
 }
