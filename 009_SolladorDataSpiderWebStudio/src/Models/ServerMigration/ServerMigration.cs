/*
 * Drives server migration through the "serverMigrationManager" endpoint. Export sends one command
 * listing the selected items and options, and hands the caller the server's temporary path and
 * messages. Import first uploads the chosen file to FilePath.TmpDir and posts the import command
 * only when the upload completes. Both results are turned into MigrationMessages by the same
 * helper. TriggerStatusOptionUtil converts the trigger option to and from the upper-case strings
 * sent to the server.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Models.ServerMigration
{
    public class ServerMigrationManager
    {
        private static readonly ServerMigrationManager instance = new ServerMigrationManager();

        private ServerMigrationManager()
        {
        }

        public static ServerMigrationManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Every item array in args must be non-null, because AddExportItemParams loops over it
        /// directly; an empty array adds no params.
        /// </summary>
        public void Export(ExportArgs args, Action<String, MigrationMessages> callback)
        {
            Command command = new Command("export");

            AddExportItemParams(command, "user", args.Users);
            AddExportItemParams(command, "group", args.Groups);
            AddExportItemParams(command, "service", args.Services);
            AddExportItemParams(command, "globalResource", args.GlobalResources);
            AddExportItemParams(command, "env", args.EnvironmentVariables);
            AddExportItemParams(command, "trigger", args.Triggers);
            AddExportItemParams(command, "calendar", args.Calendars);
            AddExportItemParams(command, "project", args.Projects);
            AddExportItemParams(command, "logger", args.Loggers);
            AddExportItemParams(command, "mountPoint", args.MountPoints);
            AddExportItemParams(command, "globalSchema", args.GlobalSchemas);

            // Boolean.ToString produces "True" or "False".
            command.Param("exportsLatestProject", args.ExportsLatestProject.ToString());
            command.Param("triggerStatusOption", args.TriggerStatusOption.ToJavaString());

            Request request = new Request().Command(command);
            StudioContext.PostCommandParallel("serverMigrationManager", request, delegate(Response response)
                {
                    // Only the first result is read; the server's temporary path comes from its
                    // "serverTmpPath" param.
                    String serverTmpPath = response.Results[0].GetParam("serverTmpPath").Text;
                    MigrationMessages migrationMessages = ToMigrationMessages(response.Results[0]);
                    if (callback != null)
                        callback(serverTmpPath, migrationMessages);
                }, true, true);
        }

        public void Import(ImportArgs args, Action<MigrationMessages> callback)
        {
            FileUploader uploader = new FileUploader(args.ImportFile, FilePath.TmpDir);

            // While bytes remain outstanding, each progress event starts another Upload call
            // carrying e.Id. This keeps the upload going until BytesUploaded equals TotalBytes.
            uploader.UploadProgressChanged += delegate(object s, UploadProgressChangedEventArgs e)
                {
                    if (e.TotalBytes != e.BytesUploaded)
                        uploader.Upload(false, true, e.Id);
                };

            // The import command names the file by args.ImportFile.Name only, which matches the
            // upload target FilePath.TmpDir.
            uploader.UploadCompleted += delegate(object s, UploadCompletedEventArgs e)
                {
                    Request request = Request
                            .CreateCommand("import")
                                .Param("mergeProject", args.MergesProject.ToString())
                                .Param("triggerStatusOption", args.TriggerStatusOption.ToJavaString())
                                .Param("importFileName", args.ImportFile.Name)
                            .Request;

                    StudioContext.PostCommandParallel("serverMigrationManager", request,
                                                      response =>
                                                          {
                                                              MigrationMessages migrationMessages = ToMigrationMessages(response.Results[0]);
                                                              if (callback != null)
                                                                  callback(migrationMessages);
                                                          }, true, true);
                };

            // Both handlers are attached above before this first call starts the upload.
            uploader.Upload(false);
        }

        /// <summary>
        /// Adds one param per item, all with the same name; for example "user" with { "a", "b" }
        /// adds two "user" params.
        /// </summary>
        private static void AddExportItemParams(Command command, String paramName, String[] items)
        {
            foreach (String item in items)
            {
                command.AddParam(new Param(paramName, item));
            }
        }

        /// <summary>
        /// Copies the text of each "message" child of "messages" and each "error" child of
        /// "errors", in order. The result must contain both containers.
        /// </summary>
        private static MigrationMessages ToMigrationMessages(Result result)
        {
            MigrationMessages migrationMessages = new MigrationMessages();

            Param messages = result.GetParam("messages");
            foreach (Param message in messages.GetParams("message"))
            {
                migrationMessages.AddMessage(message.Text);
            }

            Param errors = result.GetParam("errors");
            foreach (Param error in errors.GetParams("error"))
            {
                migrationMessages.AddError(error.Text);
            }

            return migrationMessages;
        }

    }

    public static class TriggerStatusOptionUtil
    {
        private const String NONE = "NONE";
        private const String ENABLE = "ENABLE";
        private const String DISABLE = "DISABLE";

        /// <summary>
        /// Enum values outside the three named ones, such as a cast integer, reach the default case
        /// and throw ArgumentException.
        /// </summary>
        public static String ToJavaString(this TriggerStatusOption option)
        {
            switch (option)
            {
                case TriggerStatusOption.None:
                    return NONE;

                case TriggerStatusOption.Enable:
                    return ENABLE;

                case TriggerStatusOption.Disable:
                    return DISABLE;

                default:
                    throw new ArgumentException(String.Format("Unknown TriggerStatusOption: {0}", option));
            }
        }

        /// <summary>
        /// Matching is case-insensitive through ToUpper, so "enable" gives Enable; a null value
        /// throws NullReferenceException at ToUpper.
        /// </summary>
        public static TriggerStatusOption FromJavaString(this TriggerStatusOption option, String value)
        {
            switch (value.ToUpper())
            {
                case NONE:
                    return TriggerStatusOption.None;

                case ENABLE:
                    return TriggerStatusOption.Enable;

                case DISABLE:
                    return TriggerStatusOption.Disable;

                default:
                    throw new ArgumentException(String.Format("Unknown TriggerStatusOption string: {0}", value));
            }
        }
    }

}
