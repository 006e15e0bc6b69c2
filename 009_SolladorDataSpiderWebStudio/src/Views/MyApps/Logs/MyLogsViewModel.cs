/*
 * Holds the condition and log lists that MyLogs binds to, and keeps them in step with
 * ExecLogManager through asynchronous callbacks. Initialize loads logs and custom conditions in
 * one request and sorts each before adding them. RefreshAndSelect empties both lists, reloads
 * them, and then reselects a condition by name. Condition add, update and remove go to the manager
 * first and change local lists only in callbacks. selectedCondition is shared state: it decides
 * whether a selected log is recorded as read and which condition Refresh reselects.
 */
using System;
using System.Collections.Generic;

using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
    public class MyLogsViewModel
    {
        private readonly SearchConditionItemList conditionList;
        private readonly ExecutionLogItemList logList;

        private SearchConditionItem selectedCondition;

        public MyLogsViewModel()
        {
            conditionList = new SearchConditionItemList();
            logList = new ExecutionLogItemList();

            // Once the first load arrives, the condition list is left with no selection.
            Initialize(delegate()
                {
                    conditionList.Select(null);
                }
            );
        }

        #region Public

        public SearchConditionItemList ConditionList
        {
            get { return conditionList; }
        }

        public ExecutionLogItemList LogList
        {
            get { return logList; }
        }

        public SearchConditionItem SelectedCondition
        {
            get { return selectedCondition; }
        }

        public void SelectedConditionChanged(SearchConditionItem condition)
        {
            // A null condition is ignored. The default condition shows every log, while a custom
            // one shows its matched logs and passes its Read ids for read marking.
            if (condition != null)
            {
                selectedCondition = condition;
                conditionList.Select(condition);

                if (SearchConditionItemList.IsDefaultCondition(condition))
                {
                    logList.ShowAllLogs();
                }
                else
                {
                    logList.ShowMatchedLogs(condition.Matched, condition.Read);
                }
            }
        }

        public void SelectedLogChanged(ExecutionLogItem log)
        {
            // Read ids are recorded only for custom conditions.
            if (!SearchConditionItemList.IsDefaultCondition(selectedCondition))
            {
                AddReadId(selectedCondition.Name, log.ExecID);
            }
        }

        public void AddSearchCondition(SearchCondition searchCondition)
        {
            ExecLogManager.Instance.AddSearchCondition(searchCondition, delegate()
                {
                    RefreshAndSelect(searchCondition.Name);
                }
            );
        }

        public void UpdateSearchCondition(string conditionName, SearchCondition searchCondition)
        {
            ExecLogManager.Instance.UpdateSearchCondition(conditionName, searchCondition, delegate()
                {
                    RefreshAndSelect(searchCondition.Name);
                }
            );
        }

        public void RemoveSearchConditions(SearchConditionItem[] conditions)
        {
            // Each item is a separate manager call. Only the removal of the last item carries the
            // callback that clears the selection.
            SearchConditionItem lastSearchConditionItem = conditions.LastOf();

            foreach (SearchConditionItem item in conditions)
            {
                if (item == lastSearchConditionItem)
                {
                    RemoveSearchCondition(item, delegate()
                        {
                            conditionList.Select(null);
                        }
                    );
                }
                else
                {
                    RemoveSearchCondition(item, null);
                }
            }
        }

        public void Refresh()
        {
            RefreshAndSelect(null);
        }

        #endregion

        #region Private

        private void Initialize(Action callback)
        {
            ExecLogManager.Instance.GetLogsAndSearchConditions(
                delegate(ExecutionLog[] logs, SearchCondition[] conditions)
                {
                    // Both arrays are sorted before being appended, and the callback runs only
                    // after both lists are filled.
                    Array.Sort(logs);
                    foreach (ExecutionLog log in logs)
                    {
                        logList.Add(new ExecutionLogItem(log));
                    }

                    Array.Sort(conditions);
                    foreach (SearchCondition condition in conditions)
                    {
                        conditionList.CustomConditions.Add(new SearchConditionItem(condition));
                    }

                    if (callback != null) callback();
                }
            );
        }

        private void AddReadId(string conditionName, string id)
        {
            ExecLogManager.Instance.AddReadId(conditionName, id, delegate(SearchCondition condition)
                {
                    // The item is looked up by name because the list may have been rebuilt since
                    // the request. If the name is gone, the update is dropped.
                    SearchConditionItem item = conditionList.Search(conditionName);
                    if (item != null)
                    {
                        item.UpdateReadId(condition.Read);
                    }
                }
            );
        }

        private void RefreshAndSelect(string conditionNameToSelect)
        {
            // The lists are cleared first because Initialize only appends, so reloading into full
            // lists would duplicate entries.
            conditionList.Clear();
            logList.Clear();

            Initialize(delegate()
                {
                    Select(conditionNameToSelect);
                }
            );
        }

        private void RemoveSearchCondition(SearchConditionItem condtiion, Action callback)
        {
            ExecLogManager.Instance.RemoveSearchCondition(condtiion.Name, delegate()
                {
                    // The local item is removed only after the manager confirms the removal.
                    conditionList.CustomConditions.Remove(condtiion);
                    if (callback != null) callback();
                }
            );
        }

        private void Select(string conditionNameToSelect)
        {
            // With no name, the previous custom condition is found again by name, because the
            // reload created new item objects. Otherwise the selection is cleared.
            if (string.IsNullOrEmpty(conditionNameToSelect))
            {
                if (!SearchConditionItemList.IsDefaultCondition(selectedCondition))
                {
                    SearchConditionItem item = conditionList.Search(selectedCondition.Name);
                    conditionList.Select(item);
                }
                else
                {
                    conditionList.Select(null);
                }
            }
            else
            {
                // 조건 이름 부재 경우는 없다고 보고 예외 처리는 생략
                SearchConditionItem item = conditionList.Search(conditionNameToSelect);
                conditionList.Select(item);
            }
        }

        #endregion
    }
}
