/*
 * Drives the error launcher window from an ErrorController. Assigning Model subscribes to the
 * printer collection and to error-list changes, then replays an Add if printers already exist.
 * Each error-list change recomputes HasError from printer error levels, resets the window to
 * NormalView, and shows the window on Add or hides it on Remove once the list is empty. HasError
 * blocks hiding the window and disables the view-mode toggle, and each selected printer gets its
 * own freshly built ErrorListViewModel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BaseLibrary.Common;
using PRIVARA.OrderController.ErrorLauncher.Model;
using System.Windows.Data;
using System.Threading;
using PRIVARA.OrderController.ErrorHandling;

namespace PRIVARA.OrderController.ErrorLauncher.ViewModel
{
    /// <summary>
    /// Window state for the error launcher: pins the window open and blocks shrinking while any
    /// printer has an Error or FatalError, and hides it once the list empties.
    /// </summary>
    public class ErrorLauncherViewModel : BindableBase
    {
        ErrorController model;
        bool isTopMost;
        bool hasError;
        ErrorLauncherWindowMode mode;
        bool isShowWindow;
        ErrorListViewModel errorListVM;
        PrinterErrorInfo selectedList;
        RelayCommand changeViewModeCommand;
        /// <summary>
        /// Captured when the instance is constructed, so the posts in OnErrorListChanged run on the
        /// creating thread's context.
        /// </summary>
        SynchronizationContext _context = SynchronizationContext.Current;

        public ErrorController Model
        {
            get { return model; }
            set
            {
                SetProperty(ref model, value);
                Model.PrinterInfos.CollectionChanged += PrinterInfos_CollectionChanged;
                Model.ErrorListChanged += new ErrorController.ErrorListChangedHandler(OnErrorListChanged);

                // 다른 스레드의 컬렉션을 변경할 수 있도록
                BindingOperations.EnableCollectionSynchronization(ErrorLists, new object());

                // Replaying an Add here shows the window and sets HasError for printers that
                // already existed before the event subscription.
                if (Model.PrinterInfos.Count() > 0)
                {
                    SelectedList = Model.PrinterInfos.FirstOrDefault();
                    OnErrorListChanged(this, new ErrorListChangedEventArgs(ErrorChangeType.Add));
                }
            }
        }

        private void OnErrorListChanged(object sender, ErrorListChangedEventArgs e)
        {
            // A printer at Warning level or below does not count, so it neither pins the window
            // nor disables the toggle command.
            HasError = Model.PrinterInfos.Any(o => o.PrinterErrorLevel == ErrorLevel.Error || o.PrinterErrorLevel == ErrorLevel.FatalError);
            // The command's CanExecute reads HasError, so it must be re-queried after every
            // recompute; posting it keeps that on the captured context even when the event arrives
            // on another thread.
            _context.Post(delegate
            {
                ChangeViewModeCommand.RaiseCanExecuteChanged();
            }, null);
            // Any change to the error list undoes a user's minimized view.
            Mode = ErrorLauncherWindowMode.NormalView;

            // This only ever sets true; clearing HasError leaves isTopMost unchanged.
            if(hasError) IsTopMost = HasError;

            switch (e.Action)
            {
                case ErrorChangeType.Add:
                    if (!IsShowWindow)
                        IsShowWindow = true;
                    break;
                case ErrorChangeType.Remove:

                    // Hiding needs an empty list; the IsShowWindow setter also ignores false while
                    // HasError is true.
                    if (IsShowWindow && (ErrorLists.Count == 0))
                    {
                        IsShowWindow = false;
                    }

                    break;
            }
        }

        void PrinterInfos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Only the first added item is selected, even when one notification adds several.
                SelectedList = (PrinterErrorInfo)e.NewItems[0];
            }
        }

        public bool IsTopMost
        {
            get { return true; }
            set { SetProperty(ref isTopMost, value); }
        }

        public bool HasError
        {
            get { return hasError; }
            protected set { SetProperty(ref hasError, value); }
        }

        public ErrorLauncherWindowMode Mode
        {
            get { return mode; }
            set { SetProperty(ref mode, value); }
        }

        public bool IsShowWindow
        {
            get { return isShowWindow; }
            set
            {
                // While errors are present, requests to hide are dropped without raising a change
                // notification.
                if (HasError && value == false)
                {
                    return;
                }
                SetProperty(ref isShowWindow, value);
            }
        }



        public ErrorListViewModel ErrorListVM
        {
            get { return errorListVM; }
            set { SetProperty(ref errorListVM, value); }
        }

        public ObservableCollection<PrinterErrorInfo> ErrorLists
        {
            get { return Model.PrinterInfos; }
        }

        public PrinterErrorInfo SelectedList
        {
            get { return selectedList; }
            set
            {
                // A null selection falls back to the last printer; on an empty list both the
                // selection and ErrorListVM end up null.
                PrinterErrorInfo info = value ?? ErrorLists.LastOrDefault();
                SetProperty(ref selectedList, info);
                if (info != null)
                {
                    ErrorListVM = new ErrorListViewModel(Model, SelectedList);
                }
                else
                {
                    ErrorListVM = null;
                }
            }
        }

        public RelayCommand ChangeViewModeCommand
        {
            get
            {
                // Created once on first access; with CanExecute as !HasError, the toggle is
                // disabled while any printer has an error.
                return changeViewModeCommand ??
                    (changeViewModeCommand = new RelayCommand(() => ChangeViewMode(), () => !HasError));
            }
        }

        private void ChangeViewMode()
        {
            // Flips between the two views; any other mode value is left as it is.
            switch (Mode)
            {
                case ErrorLauncherWindowMode.NormalView:
                    Mode = ErrorLauncherWindowMode.MinimizedView;
                    break;
                case ErrorLauncherWindowMode.MinimizedView:
                    Mode = ErrorLauncherWindowMode.NormalView;
                    break;
            }
        }
    }
}
