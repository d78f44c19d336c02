namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using Prodige.Drawing;
    using Prodige.Drawing.Styles;

    public class Tab_Documents : Picture
    {
        private Prodige.Drawing.Rectangle _bounds;
        private Prodige.Drawing.Rectangle _bottomSep;

        private void InitializeComponent()
        {
            this._bounds = new Prodige.Drawing.Rectangle();
            this._bottomSep = new Prodige.Drawing.Rectangle();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            // 
            // _bounds
            //
            this._bounds.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this._bounds.Fill = new SolidFill(Color.FromArgb(255, 192, 192));
            this._bounds.Location = new Prodige.Drawing.Vector(0f, 0f);
            this._bounds.Size = new Prodige.Drawing.FSize(410f, 254f);
            this._bounds.Stroke = new Prodige.Drawing.Styles.Stroke(new SolidFill(0f));
            // 
            // _bottomSep
            //
            this._bottomSep.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            LinearGradientFill _lin = new LinearGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            _lin.BlendFocus = 0f;
            _lin.EndColor = Color.FromArgb(0, 255, 255, 255);
            _lin.EndOpacity = 0f;
            _lin.StartColor = Color.FromArgb(52, 0, 0, 0);
            _lin.StartOpacity = 0.2039216f;
            this._bottomSep.Fill = _lin;
            this._bottomSep.Location = new Prodige.Drawing.Vector(2f, 224f);
            this._bottomSep.Size = new Prodige.Drawing.FSize(396f, 2f);
            this._bottomSep.Visible = false;
            // 
            // Tab_Documents
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
this._bounds, 
this._bottomSep} 
);
            //
            // _styles
            //
            this.Styles.Add(new Style("default_text", null, null,
                new TextAppearance(Color.Navy), null));
            this.Styles.Add(new Style("mouseover_text", null, null,
                new TextAppearance(Color.Blue), null));

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        public Tab_Documents()
        {
            this.InitializeComponent();
        }

        private void recentItem_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            WelcomePicture _pict = this.Parent as WelcomePicture;
            if (_pict == null)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "Tab_Documents", "recentItem_click", (Parent == null ? "Parent is null" : "got " + Parent.GetType().Name + " as parent."));
                return;
            }
            _pict.HideWindow();
            if (_pict.Environment == null)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "Tab_Documents", "recentItem_click", "environment is null");
                return;
            }
            _pict.Environment.TooltipManager.Hide();
            _pict.Environment.WaitingHandler.SetWaiting(true, true, false);
            System.Windows.Forms.Application.DoEvents();
            if (_pict.Environment.Closed)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "Tab_Documents", "recentItem_click", "environment closed");
                return;
            }
            if (_pict.Environment.Closing)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "Tab_Documents", "recentItem_click", "environment closing");
                return;
            }
            LanveRel.InformationSharing.Commands.OpenPrismDocumentCommand _cmdLoad =
                (this.Parent as WelcomePicture).Environment.RDT.GetDocumentTemplate(typeof(LanveRel.InformationSharing.Documents.PrismDocumentTemplate).ToString()).CreateCommand("OpenPrismDocument") as LanveRel.InformationSharing.Commands.OpenPrismDocumentCommand;
            _cmdLoad.Uri = LanveRel.InformationSharing.Commands.OpenPrismDocumentCommand.TryGetUri((sender as RecentDocument_Item).Filename);
            _cmdLoad.OnExecutionFinished += new Prism.Runtime.AES.Commands.CommandExecuteFinishedDelegate(openrecent_OnExecutionFinished);
            _cmdLoad.ExecutionCanceled += new Prism.Runtime.AES.Commands.CommandExecuteDelegate(openrecent_OnExecutionFinished);
            _cmdLoad.RequestedEnvironmentType = (this.Parent as WelcomePicture).Environment.Type;
            _cmdLoad.Execute();
            if (!_cmdLoad.Environment.Closed && !_cmdLoad.Environment.Closing)
                _cmdLoad.Environment.WaitingHandler.ReleaseWaiting();
        }

        private void openrecent_OnExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, Prism.Runtime.AES.CommandEventArgs e)
        {
            source.OnExecutionFinished -= new Prism.Runtime.AES.Commands.CommandExecuteFinishedDelegate(openrecent_OnExecutionFinished);
            source.ExecutionCanceled -= new Prism.Runtime.AES.Commands.CommandExecuteDelegate(openrecent_OnExecutionFinished);
            if (source.ExecutionAborted)
            {
                for (int i = 0; i < Elements.Count; )
                    if (Elements[i] is RecentDocument_Item)
                        Elements.Remove(Elements[i]);
                    else
                        i++;

                LoadRecentDocuments();

                (this.Parent as WelcomePicture).ShowWindow();

                return;
            }
            LanveRel.InformationSharing.Documents.PrismDocument openedDoc = (source as LanveRel.InformationSharing.Commands.OpenPrismDocumentCommand).OpenedDocument;
            if (openedDoc != null) openedDoc.GetEnvironment().Activate();
            (this.Parent as WelcomePicture).CloseWindow();
        }

        #region RecentDocuments

        internal bool LoadRecentDocuments()
        {
            Prism.Runtime.Base.RecentService.TrimInvalidFiles("psms");
            
            //recently used files
            if (!Prism.Runtime.Base.RecentService.HasItems("psms"))
                return false;  //there are no recent documents
            if (!Prism.Runtime.Base.Online.ErrorReporting.Assert(this.Parent is WelcomePicture, "Tab_Documents", "LoadRecentDocuments", "Parent picture is either null or not WelcomePicture")) return false;
            if (!Prism.Runtime.Base.Online.ErrorReporting.Assert(!((Parent as WelcomePicture).Environment == null), "Tab_Documents", "LoadRecentDocuments", "ParentPicture.Environment is null")) return false;
            bool any = false;
            
            //position
            float left = 12f;
            float top = 0f;

            RecentDocument_Item _item;
            int addedItemsLeft = 8, addedItemsCount = 0;
            foreach (Prism.Runtime.Base.RecentService.Recent recent in Prism.Runtime.Base.RecentService.GetItems("psms"))
            {
                if (addedItemsCount == addedItemsLeft) break;
                any = true;
                _item = new RecentDocument_Item((this.Parent as WelcomePicture).Environment, recent.Name, recent.LastAccessed);
                _item.Location = new Vector(left, top);
                _item.Stroke = new Prodige.Drawing.Styles.Stroke(Color.Transparent);
                _item.ClipRectangle = new FRectangle(left - 2, top - 2, _item.Width + 4, _item.Height + 4);
                _item.Click += new Prodige.Drawing.InputEventHandler(recentItem_Click);
                this.Elements.Add(_item);
                addedItemsCount++;
                top += _item.Height + 2f;
            }
            return any;
        }

        #endregion
    }
}
