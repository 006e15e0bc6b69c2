/*
 * Wraps service records as file-list entries and keeps a list of those entries for the owning
 * view. Each ServiceItem reads its display values from the wrapped Service on every call,
 * converting the registration time from Java time. It always reports no modified date.
 * Duplicate-name checks go back to the owning ServiceItemList, whose Names covers every current
 * item, including the one doing the check.
 */
using System;
using System.Linq;

using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services
{
    /// <summary>
    /// サービス一覧アイテムリスト
    /// </summary>
    public class ServiceItem : FileListItemBase
    {
        /// <summary>
        /// Back reference to the owning list, used only by ContainsDuplication.
        /// </summary>
        private readonly ServiceItemList model;
        /// <summary>
        /// Both fields stay null under the parameterless constructor, so every getter and the
        /// duplicate check need the two-argument constructor.
        /// </summary>
        private readonly Service service;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ServiceItem()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServiceItem(ServiceItemList model, Service service)
        {
            this.model = model;
            this.service = service;
            // Name is copied once here, while the getters below read the service again on each
            // access.
            Name = service.Name;
        }

        /// <summary>
        /// オーナー
        /// </summary>
        public String Owner
        {
            get { return service.Owner; }
        }

        /// <summary>
        /// プロジェクト
        /// </summary>
        public String Project
        {
            get { return service.Project; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public String Version
        {
            get { return service.Version; }
        }

        /// <summary>
        /// 登録日時
        /// </summary>
        public DateTime Registered
        {
            // The service keeps the registration time as a Java time value; DateTimeUtil converts
            // it on every read.
            get { return DateTimeUtil.FromJavaTime(service.Registered); }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public String JarFilePath
        {
            get { return service.JarFilePath; }
        }

        /// <summary>
        /// 画像URI
        /// </summary>
        public String ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/Service_small.png"; }
        }

        /// <summary>
        /// ファイルの更新日
        /// </summary>
        public override DateTime? Modified
        {
            // Always null, so a selected service shows no modified date in the task panel.
            get { return null; }
        }

        /// <summary>
        /// システム説明文
        /// </summary>
        public override string SystemDescription
        {
            // Every service item shares the same fixed description from the resource strings.
            get { return MyServicesStrings.ServiceItemSystemDescription; }
        }

        /// <summary>
        /// 重複チェック
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected override Boolean ContainsDuplication(String name)
        {
            // A linear scan over a freshly built array; since this item's own name is included,
            // passing its unchanged name returns true.
            foreach (String service in model.Names)
                if (service == name)
                    return true;

            return false;
        }
    }

    /// <summary>
    /// サービスリストビューモデル
    /// </summary>
    public class ServiceItemList
    {
        private readonly System.Collections.ObjectModel.ObservableCollection<ServiceItem> services;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServiceItemList()
        {
            services = new System.Collections.ObjectModel.ObservableCollection<ServiceItem>();
        }

        /// <summary>
        /// サービスのコレクション
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ServiceItem> Services
        {
            get { return services; }
        }

        /// <summary>
        /// サービス名一覧
        /// </summary>
        public String[] Names
        {
            // Built anew on each access, in the order of Services; a name used twice appears
            // twice.
            get { return this.Services.Select((service) => service.Name).ToArray(); }
        }

        /// <summary>
        /// 指定されたサービスを取得する
        /// </summary>
        /// <param name="name">サービス名</param>
        /// <returns>指定したサービス</returns>
        public ServiceItem Search(String name)
        {
            // Exact, case-sensitive match; returns the first hit or null when nothing matches.
            return this.Services.FirstOrDefault((service) => service.Name == name);
        }
    }
}
