using System;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Provides filtering controls for tasks in the MBC model.
    /// </summary>
    public class TaskFilterMiniView : CheckedListBox
    {
        Data.MBC.ITaskListInfo TaskInfo;

        /// <summary>
        /// Constructor with common initialization
        /// </summary>
        public TaskFilterMiniView()
        {
            // Rows keep the list's full height instead of shrinking it to a whole number of rows.
            IntegralHeight = false;
            // One click toggles a task's include flag, so the include flags change on every click.
            CheckOnClick = true;
        }

        /// <summary>
        /// Initialize GUI for the supplied task info.
        /// </summary>
        public void Initialize(Data.MBC.ITaskListInfo tasklistinfo)
        {
            TaskInfo = tasklistinfo;

            RefreshList();
        }

        /// <summary>
        /// Does nothing until Initialize has supplied task info. It rebuilds every row from the
        /// current include flags, so row index equals task index.
        /// </summary>
        public void RefreshList()
        {
            if (TaskInfo != null)
            {
                Items.Clear();
                for (int iTask = 0, iNumTasks = TaskInfo.GetTaskCount(); iTask < iNumTasks; iTask++)
                {
                    Items.Add(TaskInfo.GetTaskLabel(iTask),TaskInfo.GetIncludeTask(iTask));
                }
            }
        }

        #region Events

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // These methods are called before the event is fired,
            // so properties such as CheckedItems and CheckedIndices will not be updated.
            base.OnItemCheck(ice);
            
            if (TaskInfo != null)
            {
                // CheckedItems is not updated yet here, so the new state is taken from NewValue
                // and written straight through to the task info.
                TaskInfo.SetIncludeTask(ice.Index, ice.NewValue == CheckState.Checked);
            }
        }
            
        #endregion //Events
    }
}
