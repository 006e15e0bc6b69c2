/*
 * Identifies a start component and its side, input or output, and tests whether another component
 * is the same one, matched by name rather than by reference. Is compares the component name, the
 * script name, the project name and the project's shared flag in turn, and answers false at the
 * first difference. It can answer true only when the start component is a
 * VariableProcessingComponentModel and the category is the single direction that matches Input.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    /// <summary>
    /// 参照要素を一意に検査するためのクラスです。
    /// </summary>
    public class RefererIdentifier
    {
        /// <summary>
        /// 入力側/出力側かを取得/設定します。
        /// </summary>
        public bool Input { get; private set; }

        /// <summary>
        /// スクリプト編集オブジェクトを取得/設定します。
        /// </summary>
        public ComponentModel Component { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="input">入力側かどうか</param>
        /// <param name="component">スクリプト編集オブジェクト</param>
        public RefererIdentifier(bool input, ComponentModel component)
        {
            this.Input = input;
            this.Component = component;
        }

        /// <summary>
        /// ターゲットが現コンポーネントを参照しているかを判定します。
        /// 
        /// <para>
        /// ターゲット側は参照を検査するコンポーネント, 現コンポーネントは検査開始のコンポーネント,
        /// </para>
        /// </summary>
        /// <param name="target">ターゲットコンポーネント</param>
        /// <param name="category">参照カテゴリ</param>
        /// <returns>参照していれば true, していなくて false</returns>
        internal bool Is(ComponentModel target, RefererUtil.Category category)
        {
            // Only a variable-processing start component can match; the target's type is not
            // checked.
            if (!(this.Component is VariableProcessingComponentModel))
            {
                return false;
            }

            // Both and None never match.
            if (category == RefererUtil.Category.Both || category == RefererUtil.Category.None)
            {
                return false;
            }
            else
            {
                // Direction must agree with Input: an input identifier matches only In, and an
                // output one matches only Out. Example: Input true with category Out returns false
                // here, before any name is compared.
                if ((this.Input && category == RefererUtil.Category.Out) || (!this.Input && category == RefererUtil.Category.In))
                {
                    return false;
                }

                if (this.Component.Name != target.Name)
                {
                    return false;
                }
                else
                {
                    // The same component name is not enough; the names of the owning scripts must
                    // also agree.
                    ScriptModel thisScript = this.Component.Script.ScriptModel;
                    ScriptModel targetScript = target.Script.ScriptModel;
                    if (thisScript.Name != targetScript.Name)
                    {
                        return false;
                    }
                    else
                    {
                        ProjectModel thisProject = thisScript.Project;
                        ProjectModel targetProject = targetScript.Project;
                        if (thisProject.Name != targetProject.Name)
                        {
                            return false;
                        }
                        else
                        {
                            // Equal project names still differ when one project is shared and the
                            // other is not.
                            if (thisProject.IsShared != targetProject.IsShared)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
