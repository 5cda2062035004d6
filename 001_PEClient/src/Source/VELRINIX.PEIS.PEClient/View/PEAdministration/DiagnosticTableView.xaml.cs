/*
 * Code-behind for a diagnostic table view. The constructor listens for the "txtSummary" message
 * and rebuilds the summary rich text from the view model each time it arrives. It colours
 * blood-pressure segments red when a pressure entry is flagged abnormal. The focus handlers make a
 * TextEdit select all its text on focus and keep that selection through the next click.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Editors;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using VELRINIX.PEIS.Core.Entities.PE;
using DevExpress.Xpf.Grid;
using NLog;
using NE.Common;
using System.Windows.Forms.Integration;
using System.Windows.Markup;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// Interaction logic for DiagnosticTableView.xaml
    /// </summary>
    public partial class DiagnosticTableView : UserControl
    {

        private MedicalRecordDetail medicalRecordDetail = new MedicalRecordDetail();
        public DiagnosticTableView()
        {
            InitializeComponent();
            #region 注册小结

            // The message payload is ignored. The text comes from DataContext when the message is
            // delivered, so the view model must already be set.
            Messenger.Default.Register<string>(this, "txtSummary", message =>
            {
                // Cleared before the null checks, so a missing view model or a null Summary leaves
                // the box empty rather than showing an old summary.
                this.txtSummary.Document.Blocks.Clear();
                var vm = this.DataContext as DiagnosticTableViewModel;
                if (vm == null) return;
                // Either entry may be absent, and an absent entry counts as not abnormal.
                var sbp = vm.MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "舒张压");
                var szp = vm.MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "收缩压");
                // Splitting on the full-width semicolon removes it, so the check below puts it
                // back on each non-empty piece. For example, "血压偏高；心率正常" becomes "血压偏高；" and
                // "心率正常；". A trailing separator leaves an empty last piece, which stays empty.
                string[] summarys = vm.MedicalSummary.Summary?.Split("；");
                if (summarys != null)
                {
                    Paragraph paragraph = new Paragraph();
                    for (int i = 0; i < summarys.Length; i++)
                    {
                        if (summarys[i] != "\r\n" && !string.IsNullOrEmpty(summarys[i]) && summarys[i].Substring(summarys[i].Length - 1) != "；")
                        {
                            summarys[i] += "；";
                        }
                        // If either pressure entry has AbnormalSign '1', each segment containing
                        // 血压 is red. Otherwise every segment is black.
                        if ((sbp != null && sbp.AbnormalSign == '1') || (szp != null && szp.AbnormalSign == '1'))
                        {
                            if (summarys[i].Contains("血压"))
                            {
                                Run r = new Run { Text = summarys[i] };
                                r.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                                paragraph.Inlines.Add(r);
                            }
                            else
                            {
                                Run r = new Run { Text = summarys[i] };
                                r.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                                paragraph.Inlines.Add(r);
                            }
                        }
                        else
                        {
                            Run r = new Run { Text = summarys[i] };
                            r.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                            paragraph.Inlines.Add(r);
                        }
                    }

                    // All segments go into a single paragraph, so they read as continuous text.
                    this.txtSummary.Document.Blocks.Add(paragraph);
                }
            });

            #endregion
        }

        /// <summary>
        /// 设置TextEdit文本默认选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Editor_LostFocus(object sender, RoutedEventArgs e)
        {
            var textEditor = sender as TextEdit;
            // Removes the one-shot click handler if focus leaves before any click, so it cannot
            // swallow a click after the next focus.
            textEditor.PreviewMouseDown -= PART_Editor_PreviewMouseDown;
        }

        private void PART_Editor_GotFocus(object sender, RoutedEventArgs e)
        {
            var textEditor = sender as TextEdit;
            textEditor.SelectAll();
            // Hooked after SelectAll so that the next mouse press is caught once and does not
            // collapse the selection.
            textEditor.PreviewMouseDown += PART_Editor_PreviewMouseDown;
        }

        /// <summary>
        /// 获得焦点后的第一次点击不取消全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Editor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textEditor = sender as TextEdit;
            textEditor.PreviewMouseDown -= PART_Editor_PreviewMouseDown;
            // Unsubscribing first lets later clicks place the caret normally.
            e.Handled = true;
        }

        private void grid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ComboBoxEditSettings_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
