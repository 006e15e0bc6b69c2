/*
 * Keeps an ordered list of wizard pages and a cursor into it. The cursor starts at -1, so the
 * first read of Next moves it to index 0 and returns the first page. Next and Previous move the
 * cursor before indexing, while Current, HasNext and HasPrevious only read it.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {

    public class PageList {

        private readonly List<WizardDialogPage> pages = new List<WizardDialogPage>();

        private int current = -1;

        public WizardDialogPage Next {
            get {
                return GetPageAt(++current);
            }
        }

        public WizardDialogPage Current {
            get {
                return GetPageAt(current);
            }
        }

        public WizardDialogPage Previous {
            get {
                return GetPageAt(--current);
            }
        }

        public bool HasNext {
            get {
                // With three pages, HasNext is true at positions -1, 0 and 1 and false at 2.
                return current < Count - 1;
            }
        }

        public bool HasPrevious {
            get {
                return current > 0;
            }
        }

        public int Count {
            get {
                return pages.Count;
            }
        }

        public void Append(WizardDialogPage page) {
            pages.Add(page);
        }

        public bool Remove(WizardDialogPage page) {
            return pages.Remove(page);
        }

        public void Insert(int index, WizardDialogPage page) {
            pages.Insert(index, page);
        }

        public WizardDialogPage GetPageAt(int index) {
            return pages[index];
        }

    }

}
