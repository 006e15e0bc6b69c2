/*
 * Holds the state of the search-condition dialog and turns the user's choices into a
 * SearchCondition. The constructor asks IUserService for user names and builds ConditionInfo in
 * the callback: from the given condition, or with a fresh default name when it is null. It then
 * raises Initialized. CreateCondition reads ConditionInfo and adds one sub-condition for each
 * section whose check box is set; each one is built by its own private helper. ConditionInfo is
 * only assigned inside that callback, so callers should wait for Initialized before reading it or
 * calling CreateCondition.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs.Dialog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs.Dialog
{
    public class SearchConditionConfigViewModel : INotifyPropertyChanged
    {
        private readonly IUserService userService;
        /// <summary>
        /// Names passed in by the caller; used to build a default name for a new condition and
        /// checked by Contains.
        /// </summary>
        private readonly string[] conditionNames;
        private ConditionInfo conditionInfo;

        /// <summary>
        /// Starting both events with an empty handler lets them be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

        public event EventHandler Initialized = (s, e) => { };

        /// <summary>
        /// The view model when the app using.
        /// </summary>
        public SearchConditionConfigViewModel(SearchCondition condition, string[] conditionNames)
        {
            this.conditionNames = conditionNames;
            userService = Studio.StudioContext.GetService<IUserService>();
            // ConditionInfo stays null until this callback runs; the user list it receives is
            // passed into ConditionInfo in both branches.
            userService.GetUserNames(users =>
            {
                if (condition == null)
                {
                    // No condition was given, so a new one is named by NamingManager, starting
                    // from the existing names and the default label.
                    var namingManager = new NamingManager(conditionNames);
                    ConditionInfo = new ConditionInfo(namingManager.NewName(SearchConditionConfigStrings.DefaultConditionName), users, this);
                }
                else
                {
                    ConditionInfo = new ConditionInfo(condition, users, this);
                }

                // Raised only after ConditionInfo is set, so handlers can read it.
                Initialized(this, EventArgs.Empty);
            });
        }

        public ConditionInfo ConditionInfo
        {
            get { return conditionInfo; } 
            set
            {
                conditionInfo = value;
                NotifyPropertyChanged("ConditionInfo");
            }
        }

        public bool IsLoginUserRoot
        {
            get { return Studio.StudioContext.LoginUser.IsRoot; }
        }

        /// <summary>
        /// Exact, case-sensitive string match against the names given to the constructor; an empty
        /// array gives false.
        /// </summary>
        public bool Contains(string name)
        {
            foreach (string conditionName in conditionNames)
            {
                if (conditionName == name) return true;
            }

            return false;
        }

        /// <summary>
        /// Create SearchCondition on the checked properties.
        /// </summary>
        public SearchCondition CreateCondition()
        {
            // Needs ConditionInfo to be set; a section whose check box is clear leaves its
            // sub-condition unassigned on the result.
            var condition = new SearchCondition(conditionInfo.Name);

            if (conditionInfo.IsTimeConditionChecked)
            {
                condition.TimeCondition = CreateTimeCondition();
            }            

            if (conditionInfo.IsResultConditionChecked)
            {
                condition.ResultCondition = CreateResultCondition();
            }

            // The executor filter is applied only when the logged-in user is root, even if the
            // user section is checked.
            if (IsLoginUserRoot && conditionInfo.IsUserConditionChecked)
            {
                condition.ExecutorCondition = CreateExecutorCondition();
            }

            if (conditionInfo.IsServiceConditionChecked)
            {
                condition.ServiceNameCondition = CreateServiceNameCondition();
            }     

            if (conditionInfo.IsExecIDConditionChecked)
            {
                condition.ExecIDCondition = CreateExecIDCondition();
            }

            return condition;
        }

        /// <summary>
        /// Create TimeCondtition by Period or DateTime.
        /// </summary>
        private TimeCondition CreateTimeCondition()
        {
            if (conditionInfo.IsPeriodChecked)
            {
                return new TimeCondition(TimeConditionType.Period)
                           {
                               Number = conditionInfo.NumberIndex,
                               Unit = (TimeUnit) Enum.ToObject(typeof (TimeUnit), conditionInfo.UnitIndex)
                           };
            }

            // Any time condition that is not a period is treated as an explicit from/to range.
            return new TimeCondition(TimeConditionType.DateTime)
                       {                           
                           FromDateTime = conditionInfo.FromDateTime,
                           ToDateTime = conditionInfo.ToDateTime
                       };
        }

        /// <summary>
        /// Create ResultCondtition by succeeded or falied or running.
        /// </summary>
        private ResultCondition CreateResultCondition()
        {
            var condition = new ResultCondition();

            if (conditionInfo.IsSucceededChecked)
            {
                condition.AddType(ResultType.Succeeded);
            }

            if (conditionInfo.IsFailedChecked)
            {
                condition.AddType(ResultType.Failed);

                // An exit status is only taken into account when Failed is also checked.
                if (conditionInfo.IsExitStatusChecked)
                {
                    int exitStatus;
                    // Text such as "3" gives ExitStatus 3; empty or non-numeric text such as "abc"
                    // sets it to null.
                    if (int.TryParse(conditionInfo.ExitStatus, out exitStatus))
                    {
                        condition.ExitStatus = exitStatus;
                    } 
                    else
                    {
                        condition.ExitStatus = null;
                    }
                }                
            }

            if (conditionInfo.IsRunningChecked)
            {
                condition.AddType(ResultType.Running);
            }

            return condition;
        }

        /// <summary>
        /// Create ExecutorCondition by the checked users.
        /// </summary>
        private ExecutorCondition CreateExecutorCondition()
        {
            var execByList = new System.Collections.Generic.List<string>();
            // Only checked users are collected, in list order; if none are checked the condition
            // gets an empty array.
            foreach (ConditionInfo.ExecutionUser user in conditionInfo.Users)
            {
                if (user.IsChecked) execByList.Add(user.Name);
            }

            var condition = new ExecutorCondition(execByList.ToArray());

            return condition;
        }

        private ServiceNameCondition CreateServiceNameCondition()
        {
            string serviceName = conditionInfo.ServiceName;
            string scriptName = conditionInfo.ScriptName;

            return new ServiceNameCondition(serviceName, scriptName);
        }

        private ExecIDCondition CreateExecIDCondition()
        {
            return new ExecIDCondition(conditionInfo.ExecID);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
