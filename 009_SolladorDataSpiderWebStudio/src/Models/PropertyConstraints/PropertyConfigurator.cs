/*
 * Keeps a client-side model of server-defined property constraints, organised into keyed field
 * groups, and keeps the edited property values in step with the server. Each outgoing request is a
 * Command from a subclass factory method, posted to the subclass's Uri, and the reply goes to
 * HandleResponseReceive. That dispatcher reads the eventType of the first result. "reset" rebuilds
 * the groups, the property list and the error set from scratch. "update" swaps constraints inside
 * the existing fields, passes dialog, method-invocation and error responses to a callback, and
 * pushes new values into the existing properties. Change handlers attached during reset send edits
 * back through UpdateConstraints, and the updating flag mutes them while server values are being
 * applied.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using ConstraintProperties = Sollador.DataSpider.WebStudio.Views.PropertyConstraints.Properties;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    /// <summary>
    /// Property constraint configurations.
    /// </summary>
    public abstract class PropertyConfigurator : ConfigElementConfigurator
    {
        /// <summary>
        /// Returns creation command.
        /// </summary>
        protected abstract Command NewCreateCommand();

        /// <summary>
        /// Returns update command.
        /// </summary>
        protected abstract Command NewUpdateCommand();

        /// <summary>
        /// Returns command target URI.
        /// </summary>
        protected abstract string Uri { get; }

        /// <summary>
        /// occured when receiving response is started.
        /// </summary>
        public event EventHandler ResponseWaitingStarted = delegate { };

        /// <summary>
        /// occured when constraints are reset.
        /// </summary>
        public event EventHandler<ConstraintResetEventArgs> ConstraintsReset = delegate { };

        /// <summary>
        /// occured when constraints are updated.
        /// </summary>
        public event EventHandler<ConstraintUpdatedEventArgs> ConstraintsUpdated = delegate { };

        /// <summary>
        /// occured after constraint is created.
        /// </summary>
        public event EventHandler Created = delegate { };

        /// <summary>
        /// Maps a group key to its FieldGroup. Only PropertiesReset fills it. PropertiesUpdated
        /// indexes it directly, so an update naming a group that the last reset did not create
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, FieldGroup> propertyGroups = new Dictionary<string, FieldGroup>();
        /// <summary>
        /// Properties whose fields are sent as flat "property" params with create and action
        /// requests, and with updates when SendOldProperties is true. The constructor seeds it,
        /// SetProperties replaces it, and a reset rebuilds it with just the properties that
        /// PropertyUtil.CreateProperty returned.
        /// </summary>
        private readonly List<Property> propertyList = new List<Property>();
        /// <summary>
        /// Constraints currently in error, keyed by constraint key, so each key appears at most
        /// once. Element constraints and table column constraints share this one dictionary, and
        /// HasErrors is true whenever it is non-empty.
        /// </summary>
        private readonly Dictionary<string, FieldConstraint> errorConstraints = new Dictionary<string, FieldConstraint>();
        private readonly StudioContext context;
        /// <summary>
        /// Set only around Property.Update in PropertiesUpdated. If that update raises
        /// PropertyValueChanged, the handler attached in reset returns early, so values that arrive
        /// from the server are not posted back as a new edit.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Becomes true on the first handled create response and is never reset. The Created event
        /// and the async success callback depend on it, so both fire only for the first creation.
        /// </summary>
        private bool isCreated = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">StudioContext</param>
        /// <param name="properties">PropertyList</param>
        protected PropertyConfigurator(StudioContext context, Property[] properties)
        {
            // Only context is checked here. A null properties array makes List.AddRange throw
            // ArgumentNullException on the next lines.
            Assert.NotNull(context, "StudioContext");
            this.context = context;
            // The array's elements are copied into the configurator's own list, so later list
            // changes such as a reset do not alter the caller's array.
            propertyList.AddRange(properties);
        }

        /// <summary>
        /// Returns StudioContext.
        /// </summary>
        protected StudioContext StudioContext
        {
            get { return context; }
        }

        /// <summary>
        /// Determines whether to send old properties.
        /// </summary>
        protected virtual bool SendOldProperties
        {
            // With the default true, UpdateConstraints sends every property's fields, with the
            // edited one's old value, alongside the updatedProperty block. An override returning
            // false sends only the updatedProperty block.
            get { return true; }
        }

        /// <summary>
        /// Returns group keys.
        /// </summary>
        public string[] GetGroupKeys()
        {
            // Copies the keys into a new array in the dictionary's enumeration order. Groups
            // skipped during reset because they had no elements are not included.
            List<string> groups = new List<string>();

            foreach (string key in propertyGroups.Keys)
            {
                groups.Add(key);
            }

            return groups.ToArray();
        }

        public Property[] GetProperties()
        {
            // Returns a snapshot array, so callers cannot add or remove properties through it.
            return propertyList.ToArray();
        }

        public string GetLabel(string groupKey)
        {
            // The dictionary indexer throws KeyNotFoundException for a key that the last reset did
            // not register.
            return propertyGroups[groupKey].Label;
        }

        public ConfigElementField[] GetConfigElementFields(string groupKey)
        {
            // FieldGroup.Fields builds a fresh array on every call, in the order the fields were
            // added during reset.
            return propertyGroups[groupKey].Fields;
        }

        public FieldConstraintEditor CreateFieldConstraintEditor(ConfigElementField field, EditorContext context)
        {
            // The editor factory is looked up by the constraint's JavaClassName. When no factory
            // is registered for that name, no editor is built and null is returned.
            if (FieldConstraintEditorFactoryManager.Instance.HasType(field.FieldConstraint.JavaClassName))
            {
                FieldConstraintEditorFactory factory
                    = FieldConstraintEditorFactoryManager.Instance.GetFactory(field.FieldConstraint.JavaClassName);

                return factory.CreateEditor(field, context);
            }

            return null;
        }

        public bool HasErrors
        {
            get
            {
                // True while at least one visible element or table column is flagged in error by
                // the latest reset or update.
                return 0 < errorConstraints.Count;
            }
        }

        public bool IsCreated
        {
            get
            {
                return isCreated;
            }
        }

        public void SetProperties(Property[] properties)
        {
            // Replaces the list contents only. Groups are left as they are, and unlike in reset no
            // PropertyValueChanged handler is attached to these properties.
            propertyList.Clear();
            propertyList.AddRange(properties);
        }

        public virtual void HandleResponseReceive(Response response, Action<ActionResponse> callback = null)
        {
            // Only the first result is examined, and its "eventType" param picks the path. Any
            // value other than "reset" or "update" is ignored, with no event raised and no
            // callback invoked.
            Result result = response.Results[0];
            string eventType = result.GetParam("eventType").Text;

            switch (eventType)
            {
                case "reset":
                    PropertiesReset(result, callback);
                    return;
                    
                case "update":
                    PropertiesUpdated(result, callback);
                    return;
                    
            }
        }

        private void PropertiesReset(Result result, Action<ActionResponse> callback)
        {
            // lookupConstraint and constraintOrder together keep the constraints in the order
            // their elements appear. The second phase walks constraintOrder, so fields are added
            // to groups, and properties to the list, in that order.
            Dictionary<string, FieldConstraint> lookupConstraint = new Dictionary<string, FieldConstraint>();
            List<string> constraintOrder = new List<string>();

            // All three collections are cleared before rebuilding, so anything the result does not
            // mention disappears, including earlier errors and properties.
            errorConstraints.Clear();
            
            propertyGroups.Clear();
            propertyList.Clear();

            foreach (Param group in result.GetParams("group"))
            {
                Param[] elements = group.GetParams("element");
                
                // A group with no elements is skipped before it is registered, so its key never
                // reaches propertyGroups.
                if (ArrayUtil.IsNullOrEmpty(elements))
                {
                    continue;
                }

                FieldGroup fieldGroup = new FieldGroup(group["label"]);

                // Dictionary.Add throws ArgumentException if two groups in one result share a key.
                propertyGroups.Add(group["key"], fieldGroup);

                foreach (Param element in elements)
                {
                    // Elements whose className has no registered editor factory are dropped
                    // completely. They get no constraint, no error entry and no field.
                    if (!FieldConstraintEditorFactoryManager.Instance.HasType(element["className"]))
                    {
                        continue;
                    }
                    
                    FieldConstraint constraint = new FieldConstraint(element["key"], group["key"], element["className"]);
                    
                    // Every child param becomes a named constraint value, decoded by its "type"
                    // attribute in SetConstraintValue. A type it does not know throws
                    // NotImplementedException and aborts the reset half-built.
                    foreach (Param param in element.GetParams())
                    {
                        SetConstraintValue(constraint, param);
                    }

                    // Error status is recorded before the validate, information and action split
                    // below. A validate constraint that gets no field can therefore still make
                    // HasErrors true.
                    UpdateErrorConstraintList(element, constraint);
                    
                    // The lookup is flat across all groups, so an element key that repeats in any
                    // group throws ArgumentException here.
                    lookupConstraint.Add(element["key"], constraint);
                    
                    constraintOrder.Add(element["key"]);
                }
            }

            {
                // Groups the flat "property" params as key name → attribute name → field, using
                // the names that PropertyField derives from each param's "key". A repeated
                // attribute for the same key throws ArgumentException.
                Dictionary<string, Dictionary<string, PropertyField>> lookupProperty
                    = new Dictionary<string, Dictionary<string, PropertyField>>();
                
                foreach (Param param in result.GetParams("property"))
                {
                    PropertyField field = new PropertyField(param["key"], param.Text);

                    if (!lookupProperty.ContainsKey(field.KeyName))
                    {
                        lookupProperty.Add(field.KeyName, new Dictionary<string, PropertyField>());
                    }

                    lookupProperty[field.KeyName].Add(field.AttributeName, field);
                }
                
                foreach (string key in constraintOrder)
                {
                    if (!lookupConstraint.ContainsKey(key))
                    {
                        continue;
                    }
                    
                    FieldConstraint constraint = lookupConstraint[key];
                    
                    // Validate constraints are kept out of every group, so no editor field is
                    // built for them.
                    if (FieldConstraintUtil.IsValidate(constraint))
                    {
                        continue;
                    }

                    // Information constraints get a field with no backing property and no action
                    // wiring.
                    if (FieldConstraintUtil.IsInformation(constraint))
                    {
                        propertyGroups[constraint.GroupKey].Add(new ConfigElementField(constraint, null));
                    }
                    else if (FieldConstraintUtil.IsAction(constraint))
                    {
                        // Action constraints also have no property. Their field's ActionPerformed
                        // is forwarded with the constraint key, and the field's callback later
                        // receives the ActionResponses parsed from the reply.
                        ConfigElementField constraintField = new ConfigElementField(constraint, null);

                        constraintField.ActionPerformed += (c, param, cb) => ActionPerformed(c.Key, param, cb);
                        
                        propertyGroups[constraint.GroupKey].Add(constraintField);
                    }
                    else
                    {
                        // A resource constraint that arrived without any property params gets two
                        // synthesized fields: type "resource" and an empty value. This lets
                        // CreateProperty still build a property for it.
                        if (FieldConstraintUtil.IsResource(constraint) && !lookupProperty.ContainsKey(key))
                        {
                            lookupProperty.Add(key, new Dictionary<string, PropertyField>());
                            lookupProperty[key].Add("type", new PropertyField(key + "::type", "resource"));
                            lookupProperty[key].Add("value", new PropertyField(key + "::value", ""));
                        }

                        // For each column with no attribute name ending in its key, one field per
                        // row is added, filled with the column's initialValue. Example: rows = "2"
                        // and column "name" give "row::0::column::name" and
                        // "row::1::column::name". This needs a "rows" attribute under the key.
                        if (FieldConstraintUtil.IsTable(constraint))
                        {
                            // The "columns" value is the FieldConstraint array stored by the
                            // "column[]" case of SetConstraintValue, so the cast matches what that
                            // case builds.
                            FieldConstraint[] columnConstraints = (FieldConstraint[])constraint["columns"];
                            
                            foreach (FieldConstraint columnConstraint in columnConstraints)
                            {
                                if (!ArrayUtil.Contains(lookupProperty[key].Values,
                                    propertyField => propertyField.AttributeName.EndsWith(columnConstraint.Key)))
                                {
                                    string initialValue = (string)columnConstraint["initialValue"];
                                    // Throws KeyNotFoundException if the table's property params
                                    // lack a "rows" attribute, and FormatException if its value is
                                    // not an integer.
                                    int rows = int.Parse(lookupProperty[key]["rows"].TypedValue);
                                    
                                    for (int row = 0; row < rows; ++row)
                                    {
                                        string attrib = string.Format("row::{0}::column::{1}", row, columnConstraint.Key);
                                        PropertyField field = new PropertyField(attrib, initialValue);

                                        lookupProperty[key].Add(attrib, field);
                                    }
                                }
                            }
                        }
                        
                        // Any other constraint must have property params under its key, unless the
                        // resource branch above synthesized them; otherwise the indexer throws
                        // KeyNotFoundException. When CreateProperty returns null, the constraint
                        // gets no field and no list entry.
                        Property property = PropertyUtil.CreateProperty(lookupProperty[key]);

                        if (property != null)
                        {
                            // Each user edit of this property posts UpdateConstraints with the old
                            // and new values. The updating guard skips this while
                            // PropertiesUpdated is writing server values.
                            property.PropertyValueChanged += (sender, args) =>
                            {
                                if (updating)
                                {
                                    return;
                                }
                                
                                UpdateConstraints(args.OldValue, args.NewValue);   
                            };
                            
                            propertyList.Add(property);

                            ConfigElementField field = new ConfigElementField(constraint, property);

                            // Property-backed fields also forward actions, keyed by the constraint
                            // key, through ActionPerformed.
                            field.ActionPerformed += (c, param, cb) => ActionPerformed(c.Key, param, cb);
                            
                            propertyGroups[constraint.GroupKey].Add(field);
                        }
                    }
                }

                // Raised only after groups, properties and errors are fully rebuilt, so handlers
                // see a consistent state.
                ConstraintsReset(this, new ConstraintResetEventArgs(result));
            }
        }

        /// <summary>
        /// Relies on a prior reset. It never adds groups or fields: each element constraint
        /// replaces the one on its existing field, and each property's values are written into the
        /// existing Property object, so editors keep their bindings.
        /// </summary>
        private void PropertiesUpdated(Result result, Action<ActionResponse> callback)
        {
            foreach (Param group in result.GetParams("group"))
            {
                Param[] elements = group.GetParams("element");
                
                if (ArrayUtil.IsNullOrEmpty(elements))
                {
                    continue;
                }

                // Throws KeyNotFoundException for a group that the last reset did not register.
                FieldGroup fieldGroup = propertyGroups[group["key"]];

                foreach (Param element in elements)
                {
                    if (!FieldConstraintEditorFactoryManager.Instance.HasType(element["className"]))
                    {
                        continue;
                    }
                    
                    FieldConstraint constraint = new FieldConstraint(element["key"], group["key"], element["className"]);
                    
                    foreach (Param param in element.GetParams())
                    {
                        SetConstraintValue(constraint, param);
                    }

                    UpdateErrorConstraintList(element, constraint);
                    
                    // The element must already have a field in this group from the last reset, or
                    // the FieldGroup indexer throws KeyNotFoundException. The field keeps its
                    // Property and gets only the new constraint.
                    fieldGroup[constraint.Key].FieldConstraint = constraint;
                }
            }

            // Only ActionPerformed and Release pass a callback. For replies to create requests and
            // to property-change updates the callback is null, so these parsed responses are built
            // and then dropped.
            foreach (Param res in result.GetParams("response"))
            {
                ActionResponse actionResponse = null;
                
                // An unknown response type throws NotImplementedException. That also skips the
                // remaining responses, the error params, the property values and the
                // ConstraintsUpdated event.
                switch (res["type"])
                {
                    case "dialog":
                        Param dialog = res.GetParam("dialog");

                        DialogResponse dialogResponse = new DialogResponse(res["key"])
                        {
                            Title = dialog["title"],
                            Message = dialog.GetParam("message").Text,
                        };

                        // Any other dialog type leaves Type as DialogResponse initialises it.
                        switch (dialog["type"])
                        {
                            case "ok":
                                dialogResponse.Type = DialogResponse.DialogType.OK;
                                break;
                                
                            case "error":
                                dialogResponse.Type = DialogResponse.DialogType.Error;
                                break;
                                
                            case "warn":
                                dialogResponse.Type = DialogResponse.DialogType.Warn;
                                break;
                        }
                        
                        // The throwable block is optional. When it is present, its "message" and
                        // "stackTrace" children are read without a null check.
                        if (dialog.GetParam("throwable") != null)
                        {
                            Param throwableParam = dialog.GetParam("throwable");

                            dialogResponse.Throwable = new DialogResponse.ThrowableInfo
                            {
                                ClassName = throwableParam["className"],
                                Message = throwableParam.GetParam("message").Text,
                                StackTrace = throwableParam.GetParam("stackTrace").Text,
                            };
                        }

                        actionResponse = dialogResponse;

                        break;
                        
                    case "methodInvocation":
                        MethodInvocationResponse methodInvocationResponse = new MethodInvocationResponse(res["key"]);

                        Param resultsParam = res.GetParam("results");
                        // The result type is matched after lowercasing, so "Bool" and "BOOL" both
                        // hit the bool branch. An unrecognised type makes no assignment, but the
                        // response is still delivered.
                        string type = resultsParam["type"];

                        if (type.ToLower() == "empty")
                        {
                            methodInvocationResponse.ResponseObject = null;
                        }
                        else if (type.ToLower() == "bool")
                        {
                            // The "bool", "int" and "string" cases all read resultsParam.Text.
                            methodInvocationResponse.ResponseObject = bool.Parse(resultsParam.Text);
                        }
                        else if (type.ToLower() == "int")
                        {
                            methodInvocationResponse.ResponseObject = int.Parse(resultsParam.Text);
                        }
                        else if (type.ToLower() == "string")
                        {
                            methodInvocationResponse.ResponseObject = resultsParam.Text;
                        }
                        else if (type.ToLower() == "string[]")
                        {
                            List<string> list = new List<string>();

                            foreach (Param item in resultsParam.GetParams("item"))
                            {
                                list.Add(item.Text);
                            }

                            methodInvocationResponse.ResponseObject = list.ToArray();

                        }
                        else if (type.ToLower() == "string[][]")
                        {
                            // Items are a flat, row-major list. Example: with rowcount 2 and
                            // colcount 3, row 1 column 1 reads items[1*3+1] = items[4]. Fewer
                            // items than rows × cols throws IndexOutOfRangeException.
                            Param[] items = resultsParam.GetParams("item");
                            int rows = int.Parse(resultsParam["rowcount"]);
                            int cols = int.Parse(resultsParam["colcount"]);

                            string[][] stringTable = new string[rows][];

                            for (int r = 0, rc = rows; r < rc; ++r)
                            {
                                stringTable[r] = new string[cols];

                                for (int c = 0, cc = cols; c < cc; ++c)
                                {
                                    stringTable[r][c] = items[r * cols + c].Text;
                                }
                            }

                            methodInvocationResponse.ResponseObject = stringTable;
                        }
                        else if (type.ToLower() == "sqlwizardresultset")
                        {
                            // Successful wizard result: the status is marked Completed, column
                            // names are added in their param order, and rows are read from the
                            // same row-major item list as the string[][] case.
                            QueryResultSetInfo resultSetInfo = new QueryResultSetInfo();
                            resultSetInfo.SQLReturnCode = QueryResultSetInfo.ExecReturnCode.Completed;
                            
                            int rows = int.Parse(resultsParam["rowcount"]);
                            int cols = int.Parse(resultsParam["colcount"]);

                            Param[] cnames = resultsParam.GetParams("colname");
                            
                            foreach (Param cname in cnames)
                            {
                                resultSetInfo.AddColumnName(cname.Text);
                            }

                            Param[] items = resultsParam.GetParams("item");
                            
                            for (int row = 0, rowcount = rows; row < rowcount; ++row)
                            {
                                string[] values = new string[cols];

                                for (int col = 0, colcount = cols; col < colcount; ++col)
                                {
                                    values[col] = items[row * cols + col].Text;
                                }
                                
                                resultSetInfo.AddRow(values);
                            }
                            
                            methodInvocationResponse.ResponseObject = resultSetInfo;
                        }

                        actionResponse = methodInvocationResponse;
                        
                        break;
                        
                    case "empty":
                        actionResponse = new EmptyResponse(res["key"]);
                        break;
                        
                    default:
                        throw new NotImplementedException(string.Format("type={0}", res["type"]));
                }

                if (actionResponse != null && callback != null)
                {
                    callback(actionResponse);
                }
            }

            // Error params produce a response only for the keys "WIZARD" and "VIEWER". These
            // become a method-invocation response holding a Failed result set with the server's
            // error type, message and stack trace. Other keys are ignored.
            foreach (Param res in result.GetParams("error"))
            {
                ActionResponse actionResponse = null;
                
                string key = res["key"];

                switch (key)
                {
                    case "WIZARD":
                    case "VIEWER":
                    {
                        MethodInvocationResponse methodInvocationResponse = new MethodInvocationResponse(key);

                        QueryResultSetInfo resultSetInfo = new QueryResultSetInfo();
                        resultSetInfo.SQLReturnCode = QueryResultSetInfo.ExecReturnCode.Failed;
                        resultSetInfo.ErrorType = res["type"];
                        resultSetInfo.ErrorMessage = res.GetParam("message").Text;
                        resultSetInfo.ErrorStackTrace = res.GetParam("stackTrace").Text;

                        methodInvocationResponse.ResponseObject = resultSetInfo;

                        actionResponse = methodInvocationResponse;
                        
                        break;
                    }
                }

                if (actionResponse != null && callback != null)
                {
                    callback(actionResponse);
                }
            }

            // Unlike reset, this keeps a plain list of fields per key, in the order they appear in
            // the response.
            Dictionary<string, List<PropertyField>> lookupProperty
                = new Dictionary<string, List<PropertyField>>();

            foreach (Param param in result.GetParams("property"))
            {
                PropertyField field = new PropertyField(param["key"], param.Text);

                if (!lookupProperty.ContainsKey(field.KeyName))
                {
                    lookupProperty.Add(field.KeyName, new List<PropertyField>());
                }

                lookupProperty[field.KeyName].Add(field);
            }

            // Each key is matched by a search of every group's fields, and the first field with
            // that key wins.
            foreach (string key in lookupProperty.Keys)
            {
                ConfigElementField constraintField = null;

                foreach (FieldGroup fieldGroup in propertyGroups.Values)
                {
                    ConfigElementField[] fields = fieldGroup.Fields;

                    constraintField = ArrayUtil.Find(fields, f => f.Key == key);

                    if (constraintField != null)
                    {
                        break;
                    }
                }

                // The flag brackets the Update call so that the change handler skips it. If no
                // field has the key, constraintField is null and the next line throws; the flag
                // is still cleared, as it is when Update throws.
                updating = true;
                try
                {
                    // Update receives every attribute field sent for this key at once, as one
                    // array.
                    constraintField.Property.Update(lookupProperty[key].ToArray());
                }
                finally
                {
                    updating = false;
                }
            }

            // Raised after constraints, callbacks and property values have all been applied.
            ConstraintsUpdated(this, new ConstraintUpdatedEventArgs(result));
        }

        /// <summary>
        /// Puts a constraint into the error set, replacing any earlier entry, only when its status
        /// attribute is exactly "ERROR" and its visible child is not the text "false". Every other
        /// combination removes it: for example, status ERROR with visible false clears the error.
        /// </summary>
        protected void UpdateErrorConstraintList(Param element, FieldConstraint constraint)
        {
            Param visible = element.GetParam("visible");

            bool isVisible = true;

            if (visible != null)
            {
                if (visible.Text == "false")
                {
                    isVisible = false;
                }
            }

            // ContainsAttribute guards the indexer, so an element with no status attribute counts
            // as error-free.
            bool hasError = element.ContainsAttribute("status") && element["status"] == "ERROR";
            
            if (hasError)
            {
                if (isVisible)
                {
                    // The error message is stored on the constraint only when it enters the error
                    // set. A cleared constraint keeps whatever message its new instance was given.
                    constraint.ErrorMessage = element["errorMessage"];

                    // Removing before Add avoids the ArgumentException that Dictionary.Add throws
                    // on an existing key, so the newest constraint instance replaces the old one.
                    if (errorConstraints.ContainsKey(constraint.Key))
                    {
                        errorConstraints.Remove(constraint.Key);
                    }
                    
                    errorConstraints.Add(constraint.Key, constraint);
                    return;
                }
            }

            // Dictionary.Remove returns false for a missing key, so this is harmless when the
            // constraint was never in error.
            errorConstraints.Remove(constraint.Key);
        }

        /// <summary>
        /// Column variant: any "status" child marks an error, whatever its text. Each status adds
        /// its row number and text to ColumnErrorMessages, so status row="3" with text "required"
        /// records message "required" for row 3. Entries are keyed by the column key alone, in the
        /// same dictionary as elements.
        /// </summary>
        protected void UpdateColumnErrorConstraintList(Param column, FieldConstraint constraint)
        {
            Param visible = column.GetParam("visible");

            bool isVisible = true;

            if (visible != null)
            {
                if (visible.Text == "false")
                {
                    isVisible = false;
                }
            }

            Param[] columnStatus = column.GetParams("status");
            bool hasError = columnStatus != null && 0 < columnStatus.Length;
            
            if (hasError)
            {
                if (isVisible)
                {
                    foreach (Param param in columnStatus)
                    {
                        // The row attribute must be an integer, or int.Parse throws
                        // FormatException.
                        constraint.ColumnErrorMessages.Add(int.Parse(param["row"]), param.Text);
                    }
                    
                    if (errorConstraints.ContainsKey(constraint.Key))
                    {
                        errorConstraints.Remove(constraint.Key);
                    }

                    errorConstraints.Add(constraint.Key, constraint);
                    return;
                }
            }

            errorConstraints.Remove(constraint.Key);
        }

        /// <summary>
        /// Sends every current property field with the create command. Exceptions raised while
        /// building or posting go to the callback when one is given, and are rethrown otherwise.
        /// </summary>
        public void CreateConstraintsAsync(Action<Exception> callback = null)
        {
            try
            {

            Command command = NewCreateCommand();

            foreach (Property prop in propertyList)
            {
                foreach (PropertyField field in prop.GetFields())
                {
                    // Each field becomes its own "property" param: the text is the typed value and
                    // the "key" attribute is the field name.
                    command.Param("property", field.TypedValue).Attr("key", field.Name);
                }
            }

            Request request = new Request();
            
            request.AddCommand(command);

            // Raised before posting, so listeners can show a waiting state for the reply.
            ResponseWaitingStarted(this, EventArgs.Empty);

            context.PostCommandAsync(Uri, request, response =>
            {
                // A communication error is checked before a server error. Either one goes to the
                // callback when present and is thrown from the response handler otherwise;
                // HandleResponseReceive is not reached.
                if (CommandUtil.HasCommunicationError(response))
                {
                    if (callback != null)
                    {
                        callback(CommandUtil.CreateCommunicationError(response));
                        return;
                    }
                    
                    throw CommandUtil.CreateCommunicationError(response);
                }

                if (CommandUtil.HasServerError(response))
                {
                    if (callback != null)
                    {
                        callback(CommandUtil.CreateServerError(response));
                        return;
                    }
                    
                    throw CommandUtil.CreateServerError(response);
                }
                    
                // The null callback means update-style responses in a create reply are parsed and
                // then discarded.
                HandleResponseReceive(response, null);

                // The success callback with null runs only on the first creation. A later
                // successful call returns without invoking it.
                if (!isCreated)
                {
                    isCreated = true;
                    Created(this, EventArgs.Empty);

                    if (callback != null)
                    {
                        callback(null);
                    }
                }
            }, false, false);
            }
            catch (Exception e)
            {
                if (callback != null)
                {
                    callback(e);
                    return;
                }
                throw e;
            }
        }

        /// <summary>
        /// Synchronous counterpart of CreateConstraintsAsync, with the same request body. The reply
        /// goes straight to HandleResponseReceive; there is no error callback, and nothing is
        /// delivered to a response callback.
        /// </summary>
        public void CreateConstraints()
        {
            Command command = NewCreateCommand();

            foreach (Property prop in propertyList)
            {
                foreach (PropertyField field in prop.GetFields())
                {
                    command.Param("property", field.TypedValue).Attr("key", field.Name);
                }
            }

            Request request = new Request();
            
            request.AddCommand(command);

            ResponseWaitingStarted(this, EventArgs.Empty);

            Response response = context.PostCommandSync(Uri, request, true, true);

            HandleResponseReceive(response, null);
            
            if (!isCreated)
            {
                isCreated = true;
                Created(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The updatedProperty block carries the new fields under newValue's name. Example: with
        /// properties A and B and B edited from x to y, the request holds updatedProperty B=y and
        /// then, when SendOldProperties is true, A's fields and B=x. The reply is handled with no
        /// callback.
        /// </summary>
        public void UpdateConstraints(Property oldValue, Property newValue)
        {
            Command command = NewUpdateCommand();

            Param updatedPropertyParam = new Param("updatedProperty").Attr("name", newValue.Name);

            foreach (PropertyField field in newValue.GetFields())
            {
                updatedPropertyParam.AddParam(new Param("property", field.TypedValue).Attr("key", field.Name));
            }
            
            command.AddParam(updatedPropertyParam);

            if (SendOldProperties)
            {
                foreach (Property prop in propertyList)
                {
                    Property propertyToSend = prop;

                    // Matching is by name, so the listed property, which may already hold the new
                    // value, is replaced by oldValue. The flat params therefore describe the state
                    // before the edit.
                    if (prop.Name == oldValue.Name)
                    {
                        propertyToSend = oldValue;
                    }
                    
                    foreach (PropertyField field in propertyToSend.GetFields())
                    {
                        command.Param("property", field.TypedValue).Attr("key", field.Name);
                    }
                }
            }
            
            Request request = new Request();
            
            request.AddCommand(command);

            ResponseWaitingStarted(this, EventArgs.Empty);

            context.PostCommandAsync(Uri, request, response =>
            {
                HandleResponseReceive(response, null);
            }, true, true);
        }

        /// <summary>
        /// Builds an update command whose actionPerformed block is named by the field key. It sends
        /// every current property field and nests the optional action param inside the block.
        /// Responses parsed from the reply go to the callback.
        /// </summary>
        public void ActionPerformed(string key, ActionParam param, Action<ActionResponse> callback)
        {
            Command command = NewUpdateCommand();
            
            Param actionParam = new Param("actionPerformed").Attr("name", key);

            command.AddParam(actionParam);
            
            foreach (Property prop in propertyList)
            {
                foreach (PropertyField field in prop.GetFields())
                {
                    command.Param("property", field.TypedValue).Attr("key", field.Name);
                }
            }

            if (param != null)
            {
                // Dispatch is by the Type string, then a cast. A param whose Type is
                // "methodInvocation" or "string" but whose class does not match throws
                // InvalidCastException. Params of any other Type add nothing.
                if (param.Type == "methodInvocation")
                {
                    MethodInvocationParam methodInvocationParam = (MethodInvocationParam)param;

                    Param methodParam = new Param("param").Attr("type", methodInvocationParam.Type);

                    Param methodInv = new Param("methodInvocation").Attr("name", methodInvocationParam.Name);

                    foreach (MethodInvocationArgument arg in methodInvocationParam.Arguments)
                    {
                        Param argParam = new Param("arg").Attr("type", arg.Type);
                        // Each argument goes out as text through ToString, so a null argument
                        // value throws NullReferenceException here.
                        argParam.Text = arg.Value.ToString();

                        methodInv.AddParam(argParam);
                    }

                    methodParam.AddParam(methodInv);

                    actionParam.AddParam(methodParam);
                }
                else if (param.Type == "string")
                {
                    StringParam stringParam = (StringParam)param;

                    Param stringP = new Param("param").Attr("type", stringParam.Type);

                    Param stringV = new Param("value");
                    stringV.Text = stringParam.Value;

                    stringP.AddParam(stringV);

                    actionParam.AddParam(stringP);
                }
            }

            Request request = new Request();
            
            request.AddCommand(command);

            ResponseWaitingStarted(this, EventArgs.Empty);

            context.PostCommandAsync(Uri, request, response =>
            {
                HandleResponseReceive(response, callback);
            }, true, true);
        }

        /// <summary>
        /// Nothing is sent unless a subclass overrides NewReleaseCommand to return a command.
        /// Unlike the other requests, this adds no property fields and raises no
        /// ResponseWaitingStarted.
        /// </summary>
        public void Release(Action<ActionResponse> callback = null)
        {
            Command command = NewReleaseCommand();

            if (command == null)
            {
                return;
            }
            
            Request request = new Request();
            
            request.AddCommand(command);

            context.PostCommandAsync(Uri, request, response =>
            {
                HandleResponseReceive(response, callback);
            }, true, true);
        }

        protected virtual Command NewReleaseCommand()
        {
            return null;
        }

        /// <summary>
        /// Exposes the live dictionary rather than a copy, so subclass changes directly affect
        /// HasErrors.
        /// </summary>
        protected Dictionary<string, FieldConstraint> ErrorConstraints
        {
            get { return errorConstraints; }
        }

        /// <summary>
        /// Decodes one param into a constraint value stored under the param's name. The "type"
        /// attribute picks the decoder, and an unlisted type throws NotImplementedException naming
        /// it. The column and node cases recurse, and child constraints inherit the parent's
        /// GroupKey.
        /// </summary>
        private void SetConstraintValue(FieldConstraint constraint, Param value)
        {
            string jsonPropertyName = value.Name;

            string javaType = value["type"];

            switch (value["type"])
            {
                case "string":
                {
                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (string), value.Text));
                    break;
                }
                    
                // Takes the text of every child param, whatever its name, in order.
                case "string[]":
                {
                    List<string> pairs = new List<string>();

                    foreach (Param elem in value.GetParams())
                    {
                        pairs.Add(elem.Text);
                    }

                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (string[]), pairs.ToArray()));
                    break;
                }
                    
                // Each "row" child becomes one array of its "value" children's texts, so rows may
                // differ in length.
                case "string[][]":
                {
                    List<string[]> pairs = new List<string[]>();

                    foreach (Param param in value.GetParams("row"))
                    {
                        List<string> pair = new List<string>();

                        foreach (Param valueParam in param.GetParams("value"))
                        {
                            pair.Add(valueParam.Text);
                        }

                        pairs.Add(pair.ToArray());
                    }

                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (string[][]), pairs.ToArray()));
                    break;
                }
                    
                // int.Parse throws FormatException or OverflowException on bad text. bool.Parse
                // below accepts "true" or "false" in any case, surrounded by white space, and
                // throws FormatException on anything else.
                case "int":
                {
                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (int), int.Parse(value.Text)));
                    break;
                }
                    
                case "boolean":
                {
                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (bool), bool.Parse(value.Text)));
                    break;
                }
                    
                // Each child param becomes an Item from its displayString and value children and
                // its enabled attribute. The array is stored typed as object[].
                case "item[]":
                {
                    List<Item> items = new List<Item>();

                    foreach (Param param in value.GetParams())
                    {
                        Item item = new Item
                        {
                            DisplayString = param.GetParam("displayString").Text,
                            Value = param.GetParam("value").Text,
                            Enabled = param["enabled"],
                        };

                        items.Add(item);
                    }

                    constraint.SetConstraintValue(jsonPropertyName,
                        new ConstraintValue(typeof (object[]), items.ToArray()));
                    break;
                }
                    
                case "column[]":
                {
                    List<FieldConstraint> constraints = new List<FieldConstraint>();
                
                    // Each column becomes a nested constraint. Its status params are skipped here
                    // because UpdateColumnErrorConstraintList consumes them for error tracking
                    // instead.
                    foreach (Param param in value.GetParams("column"))
                    {
                        FieldConstraint fieldConstraint = new FieldConstraint(param["key"], constraint.GroupKey, param["className"]);
                        
                        foreach (Param p in param.GetParams())
                        {
                            if (!p.Name.Equals("status"))
                            {
                                SetConstraintValue(fieldConstraint, p);
                            }
                        }

                        UpdateColumnErrorConstraintList(param, fieldConstraint);
                        constraints.Add(fieldConstraint);
                    }

                    // The array holds FieldConstraint objects under a TableProperty.Column[] type
                    // tag. The reset table path reads it back by casting to FieldConstraint[].
                    constraint.SetConstraintValue(jsonPropertyName, new ConstraintValue(typeof (TableProperty.Column[]),
                        constraints.ToArray()));

                    break;
                }
                    
                case "node[]":
                {
                    List<FieldConstraint> constraints = new List<FieldConstraint>();
                
                    // Nodes are decoded like columns, but every child param, status included, is
                    // passed to the decoder, and no error tracking is done.
                    foreach (Param param in value.GetParams("node"))
                    {
                        FieldConstraint fieldConstraint = new FieldConstraint(param["key"], constraint.GroupKey, param["className"]);
                        
                        foreach (Param p in param.GetParams())
                        {
                            SetConstraintValue(fieldConstraint, p);
                        }

                        constraints.Add(fieldConstraint);
                    }

                    constraint.SetConstraintValue(jsonPropertyName, new ConstraintValue(typeof (TreeProperty.Node[]),
                        constraints.ToArray()));

                    break;
                }

                case "properties":
                {
                    ConstraintProperties properties = new ConstraintProperties();
                
                    foreach (Param param in value.GetParams("entry"))
                    {
                        // Each "entry" child contributes its key and value attributes, in document
                        // order.
                        properties.AddEntry(new ConstraintProperties.Entry(param["key"], param["value"]));
                    }
                    
                    constraint.SetConstraintValue(jsonPropertyName, new ConstraintValue(typeof (ConstraintProperties),
                        properties));

                    break;
                }

                    
                default:
                {
                    throw new NotImplementedException(string.Format("Setter for type {0} is not implemented", javaType));
                }
            }
        }
        
        /// <summary>
        /// Holds one group's fields in insertion order, plus a lookup by field key. Add requires
        /// keys unique within the group, because Dictionary.Add throws on a duplicate.
        /// </summary>
        public class FieldGroup
        {
            private readonly List<ConfigElementField> fields = new List<ConfigElementField>();
            private readonly Dictionary<string, ConfigElementField> lookupField = new Dictionary<string, ConfigElementField>();
            private readonly string label;

            public FieldGroup(string label)
            {
                this.label = label;
            }

            public string Label
            {
                get
                {
                    return label;
                }
            }

            public ConfigElementField[] Fields
            {
                get
                {
                    // Returns a new array on every call, so callers can't change the group's list.
                    return fields.ToArray();
                }
            }

            public ConfigElementField this[int i]
            {
                get
                {
                    // Positional access in insertion order. An index outside the list throws
                    // ArgumentOutOfRangeException.
                    return fields[i];
                }
            }

            public ConfigElementField this[string key]
            {
                get
                {
                    // Throws KeyNotFoundException for a key that was never added, which
                    // PropertiesUpdated relies on when it swaps constraints.
                    return lookupField[key];
                }
            }

            public void Add(ConfigElementField constraint)
            {
                fields.Add(constraint);
                lookupField.Add(constraint.Key, constraint);
            }
        }
    }
}
