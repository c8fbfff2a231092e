using System.Collections.Generic;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// One respondent of a CBC choice file: the ID and the choice tasks in file order.
    /// </summary>
    public class CBCRespondent
    {
        private List<ChoiceTask> lstTasks = new List<ChoiceTask>();

        public string ID { get; set; }

        public int TaskCount
        {
            get { return lstTasks.Count; }
        }

        /// <summary>
        /// A copy of the list; the tasks in it are the respondent's own objects.
        /// </summary>
        public ChoiceTask[] Tasks
        {
            get { return lstTasks.ToArray(); }
        }

        public static CBCRespondent Create(string strID, List<ChoiceTask> tasks)
        {
            CBCRespondent respondent = new CBCRespondent();
            respondent.ID = strID;
            respondent.lstTasks.AddRange(tasks);
            return respondent;
        }

        public void AddTask(ChoiceTask task)
        {
            lstTasks.Add(task);
        }
    }
}
