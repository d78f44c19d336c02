using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ActiproSoftware.SyntaxEditor;
using ActiproSoftware.SyntaxEditor.Commands;
using System.Drawing;
using LanveRel.Abacus.UI.Diagram.Transformations.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Common.Resources;
using Column = LanveRel.InformationSourceManager.Abacus.Model.Column;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;
using System.Runtime.CompilerServices;
using System.Linq;

namespace LanveRel.Abacus.UI.Diagram.Transformations
{
    /// <summary>
    /// Transformation SyntaxEditor.
    /// </summary>
    public class TransformationsSyntaxEditorControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Current table.
        /// </summary>
        public Table CurrentTable { get; set; }

        private AvailableFields _availableFields;

        private AvailableTables _availableTables;

        private AvailableFunctions _availableFunctions;

        private AvailableTypes _defaultEditorScope;

        private int _timeIconIndex = -1;

        private int _defaultIconIndex = -1;

        private int _numericIconIndex = -1;

        private int _boolIconIndex = -1;

        private int _genericIconIndex = -1;

        private int _functionIconIndex = -1;

        private ImageList _imageList;

        #endregion

        /// <summary>
        ///  Constructor.
        /// </summary>
        public TransformationsSyntaxEditorControl()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets/sets if scrollbar .
        /// </summary>
        public ScrollBarType ScrollBarType
        {
            get
            {
                return editor.ScrollBarType;
            }
            set
            {
                editor.ScrollBarType = value;
            }
        }

        /// <summary>
        /// Gets/sets editor text.
        /// </summary>
        public override string Text
        {
            get
            {
                return editor.Text;
            }
            set
            {
                editor.Text = value;
            }
        }

        /// <summary>
        /// Gets available functions list.
        /// </summary>
        public AvailableFunctions AvailableFunctions
        {
            get
            {
                return _availableFunctions;
            }
        }

        /// <summary>
        /// Gets available fields list.
        /// </summary>
        public AvailableFields AvailableTableFields
        {
            get
            {
                return _availableFields;
            }
        }

        /// <summary>
        /// Gets available tables list.
        /// </summary>
        public AvailableTables AvailableTables
        {
            get
            {
                return _availableTables;
            }
        }

        /// <summary>
        /// Gets if its possible to undo changes.
        /// </summary>
        public bool IsUndoEnabled
        {
            get
            {
                // Before the designer has created the editor, or without a document, undo is
                // reported as unavailable.
                if (editor == null || editor.Document == null)
                    return false;

                return editor.Document.UndoRedo.CanUndo;
            }
        }

        /// <summary>
        /// Gets if its possible to redo changes.
        /// </summary>
        public bool IsRedoEnabled
        {
            get
            {
                if (editor == null || editor.Document == null)
                    return false;

                return editor.Document.UndoRedo.CanRedo;
            }
        }

        /// <summary>
        /// Gets if text editor has focus.
        /// </summary>
        public bool HasFocus
        {
            get
            {
                // don't relay to this.Focused since focus may be on the grid  or another controls parented to this control.
                return editor.Caret.Offset > -1;
            }
        }

        #endregion

        #region Initailization

        /// <summary>
        /// Initialize the transformation size editor.
        /// </summary>
        /// <param name="table">table (the clone table from ISM/AM)</param>
        /// <param name="currentColumn">current column (if clone/edit column mode)</param>
        public void Initialize(Table table, Column currentColumn)
        {
            // start background parsing.
            SemanticParserService.Start();

            // generate available fields
            GenerateAvailableFields(table, currentColumn);

            //generate available tables
            if (table != null) GenerateAvailableTables(table.Cloud.Tables);

            // generate available functions
            GenerateAvailableFunctions();

            //set editor properties
            SetEditorProperties(editor);

            //set document properties
            SetDocumentProperties(editor.Document);

            //set out lining properties
            SetOutliningProperties(editor.Document.Outlining);

            //set image list definitions
            SetImageListDefinitions();

            //set member list definitions
            SetMemberListDefinitions(editor.IntelliPrompt.MemberList);

            //register events
            RegisterEditorEvents(editor);

            // load language
            LoadSqlDefinitionsLanguage();

            // set high lighting definition for editor.
            SetHighLightingDefinitions(editor);

            //hide line number margin, after we set all our properties
            editor.LineNumberMarginVisible = false;
            editor.LineNumberMarginWidth = 0;
        }

        private void LoadSqlDefinitionsLanguage()
        {
            // The stream is passed to the loader before the null check. The language is embedded
            // in this assembly under this exact resource name.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LanveRel.Abacus.UI.Diagram.Transformations.Languages.AbacusTransformationsLanguage.xml");
            editor.Document.LoadLanguageFromXml(stream, 0);
            if (stream != null)
                stream.Dispose();

            // Error display needs a loaded language, so it is enabled only after loading.
            editor.Document.Language.ErrorDisplayEnabled = true;
        }

        #endregion

        #region Hide Intellsense

        private void HideIntelliParameter()
        {
            if (editor.IntelliPrompt.ParameterInfo.Visible)
                editor.IntelliPrompt.ParameterInfo.Hide();
        }

        private void HideIntelliMembers()
        {
            if (editor.IntelliPrompt.MemberList.Visible)
                editor.IntelliPrompt.MemberList.Complete();
        }

        #endregion

        #region Tool tips

        /// <summary>
        /// Returns a string formatted for displaying in a tool tip for the selected function.
        /// </summary>
        /// <param name="functionName">name of window function.</param>
        private string GetFunctionQuickInfo(string functionName)
        {
            List<AvailableFunction> functions = _availableFunctions[functionName, true];

            // A single overload is shown alone, and several are listed under a heading.
            if (functions.Count == 1)
                return functions[0].DisplayAs(AvailableDisplay.ToolTip);

            StringBuilder sb = new StringBuilder();
            sb.Append("<span style=\"text-decoration: underline; color: #009900\">");
            sb.Append("Available functions:");
            sb.Append("</span>");
            foreach (AvailableFunction function in functions)
            {
                sb.Append("<br/><br/>");
                sb.Append(function.DisplayAs(AvailableDisplay.ToolTip));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a string formatted for displaying in a tool tip for the selected field or table.
        /// </summary>
        /// <param name="name">name of field.</param>
        private string GetFieldOrTableQuickInfo(string name)
        {
            // Lookups are keyed by bracketed names, so a bare token such as Sales is looked up as
            // [Sales]. Text already in brackets is used as is.
            string fieldName = name.StartsWith("[") && name.EndsWith("]") ? name : "[" + name + "]";
            AvailableField field = _availableFields[fieldName];
            AvailableTable table = null;

            // A field wins over a table of the same bracketed name. Tables are consulted only when
            // no field matches.
            if (field == null)
            {
                table = _availableTables[fieldName];
            }

            if (field != null)
                return field.DisplayAs(AvailableDisplay.ToolTipForm);

            if (table != null)
                return table.DisplayAs(AvailableDisplay.ToolTipForm);

            return "<span style=\"color: red\">" + name + " is an unrecognized field or table.</span> ";
        }

        #endregion

        #region Display Images

        /// <summary>
        /// Gets the image to display for a given type and if it's a field or function.
        /// </summary>
        private Image GetDisplayImage(AvailableTypes type, bool isField)
        {
            int imageIndex = GetDisplayImageIndex(type, isField);

            if (imageIndex < 0)
                return null;

            return _imageList.Images[imageIndex];
        }

        private int GetDisplayImageIndex(AvailableTypes type, bool isField)
        {
            // Functions always get the function icon, whatever their return type.
            if (!isField)
                return _functionIconIndex;

            switch (type)
            {
                case AvailableTypes.Double:
                case AvailableTypes.Float:
                case AvailableTypes.BigInt:
                case AvailableTypes.Int:
                    return _numericIconIndex;

                case AvailableTypes.Timestamp:
                case AvailableTypes.Date:
                case AvailableTypes.Time:
                    return _timeIconIndex;

                case AvailableTypes.String:
                    return _defaultIconIndex;

                case AvailableTypes.Bool:
                    return _boolIconIndex;

                case AvailableTypes.Any:
                    return _genericIconIndex;
            }

            // Types with no icon get -1, which GetDisplayImage turns into null.
            return -1;
        }

        #endregion

        #region Intellisense

        /// <summary>
        /// Sets the member list as fields in scope.
        /// </summary>
        private void SetAsFields(IntelliPromptMemberList memberList, AvailableTypes typeToShow)
        {
            //clear any existing
            memberList.Clear();

            //show nothing if field is invalid.
            if (typeToShow == AvailableTypes.Invalid)
                return;

            memberList.ImageList = _imageList;
            memberList.ResetAllowedCharacters();

            AvailableFields fields = _availableFields[typeToShow];
            for (int i = 0; i < fields.Count; i++)
            {
                AvailableField field = fields[i];

                int intellimageIndex = GetDisplayImageIndex(field.FieldType, true);

                //add
                memberList.Add(new IntelliPromptMemberListItem(field.FieldName, intellimageIndex,
                    field.DisplayAs(AvailableDisplay.ToolTip)));
            }
        }

        /// <summary>
        /// Sets the member list as functions in scope.
        /// </summary>
        private void SetAsFunctions(IntelliPromptMemberList memberList, AvailableTypes typeToShow)
        {
            //clear any existing
            memberList.Clear();

            //show nothing if specific type is invalid.
            if (typeToShow == AvailableTypes.Invalid)
                return;

            memberList.ImageList = _imageList;
            memberList.ResetAllowedCharacters();

            AvailableFunctions functions = _availableFunctions[typeToShow];

            // keep track of functions with multiple options
            Dictionary<string, IntelliPromptMemberListItem> duplicateFunctionNames =
                new Dictionary<string, IntelliPromptMemberListItem>();

            for (int i = 0; i < functions.Count; i++)
            {
                AvailableFunction function = functions[i];

                // Overloads share a Name. Only the first one becomes a list item, and Tag keeps
                // the bare name for later lookups.
                if (duplicateFunctionNames.ContainsKey(function.Name))
                {
                    IntelliPromptMemberListItem original = duplicateFunctionNames[function.Name];

                    //have not updated description yet
                    if (!original.Description.Contains(" Options:"))
                    {
                        // Marks the first item of a repeated function name as having 2 overloads.
                        // Later overloads rely on the count sitting between the first '>' and "
                        // Options:" in this prefix.
                        original.Description = "<span style=\"text-decoration: underline; color: #009900\">2 Options:<br/><br/></span>" + original.Description;
                    }
                    else
                    {
                        //strip <
                        int start = original.Description.IndexOf(">") + 1;
                        int end = original.Description.IndexOf(" Options:");

                        int count = int.Parse(original.Description.Substring(start, end - start));
                        original.Description = original.Description.Remove(start, end - start);

                        string countString = (++count).ToString();
                        original.Description = original.Description.Insert(start, countString);
                    }

                    // Each further overload is appended to the first item's description, so the
                    // list shows one entry per name.
                    original.Description += "<br/><br/>" + function.DisplayAs(AvailableDisplay.IntelliMember);
                }
                else
                {
                    int intellimageIndex = GetDisplayImageIndex(function.ReturnType, false);

                    //add a
                    IntelliPromptMemberListItem newItem = new IntelliPromptMemberListItem(function.DisplayAs(AvailableDisplay.Name), intellimageIndex,
                    function.DisplayAs(AvailableDisplay.IntelliMember));
                    newItem.Tag = function.Name;
                    memberList.Add(newItem);

                    duplicateFunctionNames.Add(function.Name, newItem);
                }
            }
        }

        /// <summary>
        /// Sets the member list as fields and functions in scope.
        /// </summary>
        private void SetAsFieldsAndFunctions(IntelliPromptMemberList memberList, AvailableTypes typeToShow)
        {
            //clear any existing
            memberList.Clear();

            //show nothing if invalid.
            if (typeToShow == AvailableTypes.Invalid)
                return;

            memberList.ImageList = _imageList;
            memberList.ResetAllowedCharacters();

            //add fields
            AvailableFields fields = _availableFields[typeToShow];
            for (int i = 0; i < fields.Count; i++)
            {
                AvailableField field = fields[i];

                int intellimageIndex = GetDisplayImageIndex(field.FieldType, true);

                //add
                memberList.Add(new IntelliPromptMemberListItem(field.FieldName, intellimageIndex,
                    field.DisplayAs(AvailableDisplay.ToolTip)));
            }


            //add functions
            AvailableFunctions functions = _availableFunctions[typeToShow];

            // keep track of functions with multiple options
            Dictionary<string, IntelliPromptMemberListItem> duplicateFunctionNames =
                new Dictionary<string, IntelliPromptMemberListItem>();

            for (int i = 0; i < functions.Count; i++)
            {
                AvailableFunction function = functions[i];

                if (duplicateFunctionNames.ContainsKey(function.Name))
                {
                    IntelliPromptMemberListItem original = duplicateFunctionNames[function.Name];

                    //have not updated description yet
                    if (!original.Description.Contains(" Options:"))
                    {
                        // Same overload counting as in SetAsFunctions: "2 Options:" is written
                        // once, and the number after the first '>' is incremented for each further
                        // overload.
                        original.Description = "<span style=\"text-decoration: underline; color: #009900\">2 Options:<br/><br/></span>" + original.Description;
                    }
                    else
                    {
                        //strip <
                        int start = original.Description.IndexOf(">") + 1;
                        int end = original.Description.IndexOf(" Options:");

                        int count = int.Parse(original.Description.Substring(start, end - start));
                        original.Description = original.Description.Remove(start, end - start);

                        string countString = (++count).ToString();
                        original.Description = original.Description.Insert(start, countString);
                    }

                    original.Description += "<br/><br/>" + function.DisplayAs(AvailableDisplay.IntelliMember);
                }
                else
                {
                    int intellimageIndex = GetDisplayImageIndex(function.ReturnType, false);

                    //add a
                    IntelliPromptMemberListItem newItem = new IntelliPromptMemberListItem(function.DisplayAs(AvailableDisplay.Name), intellimageIndex,
                    function.DisplayAs(AvailableDisplay.IntelliMember));
                    newItem.Tag = function.Name;
                    memberList.Add(newItem);

                    duplicateFunctionNames.Add(function.Name, newItem);
                }
            }
        }

        /// <summary>
        /// Sets the member list as tables fields.
        /// </summary>
        private void ShowTableMemberList(IntelliPromptMemberList memberList,
            AvailableTable table)
        {
            //no list or table does not exist
            if (memberList == null || table == null)
                return;

            //clear any existing
            memberList.Clear();

            memberList.ImageList = _imageList;
            memberList.ResetAllowedCharacters();

            //get table fields.
            AvailableFields fields = table.GenerateAvailableFields();
            for (int i = 0; i < fields.Count; i++)
            {
                AvailableField field = fields[i];

                int intellimageIndex = GetDisplayImageIndex(field.FieldType, true);

                //add
                memberList.Add(new IntelliPromptMemberListItem(field.FieldName, intellimageIndex,
                    field.DisplayAs(AvailableDisplay.ToolTip)));
            }

            //select member if caret is not empty
            if (editor.IntelliPrompt.MemberList.Count > 0)
            {
                // At the end of the document there is no character for CompleteWord to span, so a
                // space is added and the caret stepped back onto it.
                if (editor.Caret.Offset == editor.Document.Length)
                {
                    editor.Document.InsertText(DocumentModificationType.Overtype, editor.Caret.Offset, " ");
                    editor.Caret.Offset--;
                }
                // Replaces one character at the caret with the picked field.
                editor.IntelliPrompt.MemberList.CompleteWord(editor.Caret.Offset, 1);
            }
        }

        /// <summary>
        /// Shows parameter list.
        /// </summary>
        private void ShowParameterList(List<AvailableFunction> functions,
            int parameterIndex)
        {
            if (functions == null)
                return;

            //clear existing.
            editor.IntelliPrompt.ParameterInfo.Info.Clear();
            editor.IntelliPrompt.ParameterInfo.Tag = functions;
            editor.IntelliPrompt.ParameterInfo.ParameterIndex = parameterIndex;

            editor.IntelliPrompt.ParameterInfo.CloseDelimiterCharacter = ')';
            editor.IntelliPrompt.ParameterInfo.ParameterDelimiterCharacter = ',';

            for (int i = 0; i < functions.Count; i++)
            {
                editor.IntelliPrompt.ParameterInfo.Info.Insert(i, functions[i].DisplayIntelli(parameterIndex));
            }

            // Overloads are inserted in list order, and the first one is shown.
            editor.IntelliPrompt.ParameterInfo.Show(0);
        }

        /// <summary>
        /// Displays information about Bad Parameter Call.
        /// </summary>
        private void ShowErrorParameter(List<AvailableFunction> functions,
            int parameterIndex)
        {
            //clear existing.
            editor.IntelliPrompt.ParameterInfo.Info.Clear();
            editor.IntelliPrompt.ParameterInfo.Tag = functions;
            editor.IntelliPrompt.ParameterInfo.ParameterIndex = parameterIndex;

            editor.IntelliPrompt.ParameterInfo.CloseDelimiterCharacter = ')';
            editor.IntelliPrompt.ParameterInfo.ParameterDelimiterCharacter = ',';

            StringBuilder sb = new StringBuilder();

            sb.Append("<span style=\"color: red\">");
            // functions must hold at least one entry, since the name comes from the first.
            sb.Append(functions[0].Name);
            sb.Append(" Can't have ");
            sb.Append(parameterIndex + 1);
            sb.Append(" parameters.");
            sb.Append("</span><br/><br/>");

            sb.Append("<span style=\"text-decoration: underline; color: #009900\">");
            sb.Append("Available options are:");
            sb.Append("</span>");

            foreach (AvailableFunction func in functions)
            {
                sb.Append("<br/><br/>");
                sb.Append(func.DisplayAs(AvailableDisplay.ToolTip));
            }

            editor.IntelliPrompt.ParameterInfo.Info.Insert(0, sb.ToString());
            editor.IntelliPrompt.ParameterInfo.Show(0);
        }

        /// <summary>
        /// Displays information about Bad Function Call.
        /// </summary>
        private void ShowErrorFunction(string invalidFunction)
        {
            //clear existing.
            editor.IntelliPrompt.ParameterInfo.Info.Clear();
            StringBuilder sb = new StringBuilder();

            sb.Append("Undefined function ");
            sb.Append("<span style=\"color: red\">");
            sb.Append(invalidFunction);
            sb.Append("</span>");

            editor.IntelliPrompt.ParameterInfo.Info.Insert(0, sb.ToString());
            editor.IntelliPrompt.ParameterInfo.Show(0);
        }

        /// <summary>
        /// Returns the parameter type expected by the function in scope
        /// for the selected caret.
        /// Returns the default editor scope if no function is in scope.
        /// </summary>
        /// <returns>data type.</returns>
        private AvailableTypes GetCurrentScopeType()
        {
            //selected caret
            TokenStream stream = editor.Document.GetTokenStream(
                this.editor.Document.Tokens.IndexOf(editor.SelectedView.Selection.EndOffset));

            //decide the parameters, parameter index and strip the last function call.
            int parenthesisCount = 0;
            int parameterIndex = 0;

            //start stream from end of code.
            if (stream.Position == 0)
                return _defaultEditorScope;

            string type;
            AvailableFunction function;

            while (stream.Position > 0)
            {
                IToken token = stream.ReadReverse();

                switch (token.Key)
                {
                    case "FunctionToken":
                        if (parenthesisCount == -1)
                        {
                            //get name
                            type = editor.Document.GetTokenText(token);

                            //possible return types
                            function = _availableFunctions[type];

                            // A call with more arguments than the function declares has no valid
                            // type. Invalid makes the member list come up empty.
                            if (function.NoParameters || function.Parameters.Count < parameterIndex + 1)
                                return AvailableTypes.Invalid;

                            return function.Parameters[parameterIndex].Type;
                        }
                        break;

                    case "OpenParenthesisToken":
                        parenthesisCount--;
                        break;

                    case "CloseParenthesisToken":
                        parenthesisCount++;
                        break;

                    case "FunctionDelimiterToken":
                        if (parenthesisCount == 0)
                            parameterIndex++;
                        break;
                }
            }

            // Parentheses left unbalanced after reaching the document start (e.g. a stray ')')
            // yield Invalid rather than the default scope.
            if (parenthesisCount != 0)
                return AvailableTypes.Invalid;

            return _defaultEditorScope;
        }

        /// <summary>
        /// Gets the call table (in scope).
        /// Returns null if no table is in scope.
        /// </summary>
        /// <returns>table.</returns>
        private AvailableTable GetCallingTable()
        {
            IToken token = null;
            using (TokenStream stream = editor.Document.GetTokenStream(
                this.editor.Document.Tokens.IndexOf(editor.SelectedView.Selection.EndOffset)))
            {
                token = stream.ReadReverse();
                // The expected shape before the caret is [Table]. read backwards, so the '.' must
                // come first. StartOffset 0 stops reading before the document start.
                if (editor.Document.GetTokenText(token) != "." || token.StartOffset == 0)
                    return null;

                token = stream.ReadReverse();
                if (editor.Document.GetTokenText(token) != "]" || token.StartOffset == 0)
                    return null;

                token = stream.ReadReverse();
            }

            if (!token.Key.Equals("SquareStringDefaultToken"))
                return null;

            string tableName = editor.Document.GetTokenText(token);

            // Token text is the bare table name, and the table list is keyed with brackets.
            return _availableTables[InBrackets(tableName)];
        }

        /// <summary>
        /// Returns the function name in scope and how many delimiters we have
        /// from the last function start.
        /// Returns string.Empty if no function is in scope.
        /// </summary>
        /// <returns>function name</returns>
        private string GetFunctionInScope(out int parameterIndex)
        {
            //selected caret
            TokenStream stream = editor.Document.GetTokenStream(
                editor.Document.Tokens.IndexOf(editor.SelectedView.Selection.EndOffset));

            //decide the parameters, parameter index and strip the last function call.
            string functionName = String.Empty;
            int parenthesisCount = 1;
            int paramIndex = 0;

            while (stream.Position > 0)
            {
                IToken token = stream.ReadReverse();

                switch (token.Key)
                {
                    case "FunctionToken":
                        if (parenthesisCount == 0)
                        {
                            functionName = editor.Document.GetTokenText(token);
                            // Setting Position to 0 ends the reverse walk once the enclosing
                            // function is found.
                            stream.Position = 0;
                        }
                        break;

                    case "OpenParenthesisToken":

                        // Falling below 0 means an extra '(' with no function before it. The hint
                        // is hidden and the scan stops, leaving the name empty.
                        if (--parenthesisCount < 0)
                        {
                            //hide any conflicting windows
                            if (editor.IntelliPrompt.ParameterInfo.Visible)
                                editor.IntelliPrompt.ParameterInfo.Hide();

                            //end reading tokens
                            stream.Position = 0;
                        }
                        break;

                    case "CloseParenthesisToken":
                        parenthesisCount++;
                        break;

                    case "FunctionDelimiterToken":
                        if (parenthesisCount == 1)
                            paramIndex++;
                        break;

                }
            }

            parameterIndex = paramIndex;

            return functionName;
        }

        #endregion

        #region Document Events

        /// <summary>
        /// Sets the document properties.
        /// </summary>
        private void SetDocumentProperties(Document doc)
        {
            if (doc == null)
                return;

            //auto case correct
            doc.AutoCaseCorrectEnabled = true;

            //semantic parsing
            doc.SemanticParsingEnabled = true;

            //lexicl parsing
            doc.LexicalParsingEnabled = true;

            //allow multiple lines
            doc.Multiline = true;
        }

        #endregion

        #region Editor Events

        /// <summary>
        /// Sets the editor properties.
        /// </summary>
        private void SetEditorProperties(SyntaxEditor editor)
        {
            if (editor == null)
                return;

            //text settings
            editor.Font = new Font("Courier New", 10f);

            //line number margin
            editor.LineNumberMarginVisible = false;

            //move caret at end of line
            editor.MoveCaretToNextLineAtLineEnd = true;

            //word wrap type
            editor.WordWrap = WordWrapType.Character;

            //default current table.
            _defaultEditorScope = AvailableTypes.Any;
        }

        /// <summary>
        /// Set editor out lining properties.
        /// </summary>
        private void SetOutliningProperties(Outlining outlining)
        {
            // Outlining is manual, so no regions are folded automatically.
            outlining.Mode = OutliningMode.CStyleManual;
        }

        /// <summary>
        /// Set editors high lighting properties.
        /// </summary>
        private void SetHighLightingDefinitions(SyntaxEditor editor)
        {
            editor.BracketHighlightingVisible = true;
            editor.BracketHighlightingInclusive = true;
        }

        /// <summary>
        /// Set editors image list definitions.
        /// </summary>
        private void SetImageListDefinitions()
        {
            //create image list
            _imageList = new ImageList();
            // The indices below must match the order of Add. GetDisplayImageIndex returns these
            // fields, and -1 means no image.
            _imageList.ImageSize = new System.Drawing.Size(16, 16);
            _imageList.Images.Add(ResourceExtractor.GetImage("ISM.Metadata.dimension_default_small.png"));
            _defaultIconIndex = 0;

            _imageList.Images.Add(ResourceExtractor.GetImage("ISM.Metadata.dimension_numeric_small.png"));
            _numericIconIndex = 1;

            _imageList.Images.Add(ResourceExtractor.GetImage("ISM.Metadata.dimension_time_small.png"));
            _timeIconIndex = 2;

            _imageList.Images.Add(ResourceExtractor.GetImage("ISM.Metadata.dimension_bool_small.png"));
            _boolIconIndex = 3;

            // Generic fields reuse the bool image under their own index.
            _imageList.Images.Add(ResourceExtractor.GetImage("ISM.Metadata.dimension_bool_small.png"));
            _genericIconIndex = 4;

            _imageList.Images.Add(ResourceExtractor.GetImage("Formulas.functions.png"));
            _functionIconIndex = 5;
        }

        /// <summary>
        /// Set editors member list properties.
        /// </summary>
        private void SetMemberListDefinitions(IntelliPromptMemberList memberList)
        {
            memberList.Sorted = true;
            memberList.CompleteOnSingleClickEnabled = true;

            memberList.Font = new Font("Tahoma", 8.5F);
            memberList.DescriptionTipFont = new Font("Tahoma", 8.5F);
        }

        #endregion

        #region Data Generation

        /// <summary>
        /// Generates available functions.
        /// </summary>
        private void GenerateAvailableFunctions()
        {
            //generate functions
            _availableFunctions = new AvailableFunctions();
        }

        /// <summary>
        /// Generates available fields in current table for the transformation.
        /// </summary>
        private void GenerateAvailableFields(Table table, Column currentColumn)
        {
            //store current working table for trigger to show all available fields extra tables.
            this.CurrentTable = table;

            //get all available fields in table.
            _availableFields = new AvailableFields();
            // The column being edited is left out, so an expression cannot refer to its own
            // column.
            foreach (Column column in table.Columns)
            {
                //skip if this is the current field
                if (column == currentColumn)
                    continue;

                _availableFields.Add(new AvailableField(column));
            }
        }

        /// <summary>
        /// Generates available tables in current cube for the transformation.
        /// </summary>
        private void GenerateAvailableTables(ICollection<Table> tables)
        {
            _availableTables = new AvailableTables(tables);

            //don't add current table if it's there.
            if (CurrentTable != null && _availableTables[InBrackets(CurrentTable.Name)] != null)
                _availableTables.Remove(InBrackets(CurrentTable.Name));
        }

        private string InBrackets(string text)
        {
            return "[" + text + "]";
        }

        #endregion

        #region Language Triggers

        /// <summary>
        /// On function start display all functions with all available
        /// parameters for the starting function in tooltip.
        /// </summary>
        private void trigger_FunctionStartTrigger()
        {
            //selected caret
            TokenStream stream = editor.Document.GetTokenStream(
                editor.Document.Tokens.IndexOf(editor.SelectedView.Selection.EndOffset - 1));

            if (stream.Position == 0)
                return;

            //function starter
            IToken token = stream.ReadReverse();

            if (token.Key != "FunctionToken")
                return;

            string name = editor.Document.GetTokenText(token);

            if (!_availableFunctions.Exists(name))
                return;

            editor.IntelliPrompt.ParameterInfo.Info.Clear();

            List<AvailableFunction> functions = _availableFunctions[name, true];
            editor.IntelliPrompt.ParameterInfo.Tag = functions;
            editor.IntelliPrompt.ParameterInfo.ParameterIndex = 0;

            editor.IntelliPrompt.ParameterInfo.CloseDelimiterCharacter = ')';
            editor.IntelliPrompt.ParameterInfo.ParameterDelimiterCharacter = ',';

            for (int i = 0; i < functions.Count; i++)
            {
                // Inserting at index 0 each time lists the overloads in reverse order of the
                // functions list.
                editor.IntelliPrompt.ParameterInfo.Info.Insert(0, functions[i].DisplayIntelli(0));
            }

            editor.IntelliPrompt.ParameterInfo.Show(0);
        }

        /// <summary>
        /// On function end hide param list, function list.
        /// </summary>
        private void trigger_FunctionEndTrigger()
        {
            HideIntelliParameter();
            HideIntelliMembers();
        }

        /// <summary>
        /// On field start display field list by type.
        /// </summary>
        private void trigger_FieldStartTrigger()
        {
            SetAsFields(editor.IntelliPrompt.MemberList, GetCurrentScopeType());

            // Offset - 1 includes the trigger character just typed in the replaced range.
            if (editor.IntelliPrompt.MemberList.Count > 0)
                editor.IntelliPrompt.MemberList.CompleteWord(editor.Caret.Offset - 1, 1);
        }

        /// <summary>
        /// On field end hide member list.
        /// </summary>
        private void trigger_FieldEndTrigger()
        {
            HideIntelliMembers();
        }

        private void trigger_IntelliPromptCompleteWordCommand()
        {
            if (editor.IntelliPrompt.MemberList.Visible)
                return;

            // get scope for the current caret.
            AvailableTypes type = GetCurrentScopeType();

            // functions just return with the scope for this editor.
            if (type == AvailableTypes.Bool)
                type = AvailableTypes.Any;
            else if (type == AvailableTypes.Invalid)
                type = AvailableTypes.Any;
            
            switch (type)
            {
                case AvailableTypes.Double:
                case AvailableTypes.Float:
                case AvailableTypes.Time:
                case AvailableTypes.Timestamp:
                case AvailableTypes.Date:
                case AvailableTypes.Int:
                case AvailableTypes.Bool:
                case AvailableTypes.String:
                case AvailableTypes.Any:
                    
                    // set fields and in scope functions.
                    SetAsFieldsAndFunctions(editor.IntelliPrompt.MemberList,
                        type);

                    // nothing is available.
                    if (editor.IntelliPrompt.MemberList.Count == 0)
                        return;

                    int wordStart = editor.SelectedView.FindCurrentWordStart();
                    int wordEnd = editor.SelectedView.FindCurrentWordEnd();
                    int wordLength = wordEnd - wordStart;

                    // With no word at the caret there is nothing to replace, so the list is just
                    // shown.
                    if (wordLength == 0)
                    {
                        editor.IntelliPrompt.MemberList.Show();
                        return;
                    }

                    string lastWord = editor.SelectedView.GetCurrentWordText();

                    //we only have selection if current word starts with current selection.
                    bool validMemeber = false;
                    for (int i = 0; i < editor.IntelliPrompt.MemberList.Count; i++)
                    {
                        // The second test skips the first character of the item text, so a word
                        // typed without its opening bracket still matches. For example, "sal"
                        // matches "[Sales]".
                        if (editor.IntelliPrompt.MemberList[i].Text.ToLower().
                            StartsWith(lastWord.ToLower()) ||                            
                            editor.IntelliPrompt.MemberList[i].Text.ToLower().Substring(1).
                            StartsWith(lastWord.ToLower()))
                        {
                            validMemeber = true;
                            break;
                        }
                    }

                    // only show if we have a valid option since we compare text by inserting & deleting.
                    if (validMemeber)
                    {
                        editor.IntelliPrompt.MemberList.CompleteWord( wordStart,wordLength);
                        return;
                    }

                    editor.IntelliPrompt.MemberList.Show();
                    break;
            }
            
        }

        /// <summary>
        /// Shows intelliprompt for selected table .
        /// </summary>
        private void trigger_TableToFieldSeperator()
        {
            AvailableTable calltable = GetCallingTable();

            if (calltable == null)
                return;

            ShowTableMemberList(editor.IntelliPrompt.MemberList, calltable);
        }

        /// <summary>
        /// On , depending if we are inside a function show next paramater set
        /// and display all available options.
        /// </summary>
        private void trigger_IntelliParameterDeilimiterTrigger()
        {
            int parameterIndex = 0;

            //get function name.
            string functionName = GetFunctionInScope(out parameterIndex);

            //get all functions.
            List<AvailableFunction> functions = _availableFunctions[functionName, true];

            if (functions == null ||
                functions.Count == 0)
                return;

            List<AvailableFunction> availableFunctions =
                   new List<AvailableFunction>(functions);

            //get all functions with this many parameters.
            foreach (AvailableFunction function in functions)
            {
                if (function.Parameters.Count < parameterIndex + 1)
                    availableFunctions.Remove(function);
            }

            // No overload takes this many arguments, so the full overload list is shown as an
            // error hint instead.
            if (availableFunctions.Count == 0)
            {
                //this is our tip help.
                this.ShowErrorParameter(functions, parameterIndex);
                return;
            }

            //show parameter list.
            functions = availableFunctions;
            ShowParameterList(functions, parameterIndex);

            //based on parameter index, show only the fields & in scope functions
            //of the relavent type.
            SetAsFieldsAndFunctions(editor.IntelliPrompt.MemberList,
                functions[0].Parameters[parameterIndex].Type);

            return;
        }

        #endregion

        #region Editor Events

        /// <summary>
        /// Subscribe to editor events.
        /// </summary>
        private void RegisterEditorEvents(SyntaxEditor editor)
        {
            //trigger activate
            editor.TriggerActivated += editor_TriggerActivated;

            //intelliprompt events
            editor.IntelliPromptMemberListClosing += editor_IntelliPromptMemberListClosing;
            editor.IntelliPromptParameterInfoParameterIndexChanged += editor_IntelliPromptParameterInfoParameterIndexChanged;

            editor.KeyPress += editor_KeyPress;

            editor.AutoReplacePerformed += editor_AutoReplacePerformed;
            editor.KeyTyped += editor_KeyTyped;
            editor.DocumentTextChanged += editor_DocumentTextChanged;
            editor.KeyTyping += editor_KeyTyping;
            editor.SmartIndent += editor_SmartIndent;

            //token hover events
            editor.TokenMouseEnter += editor_TokenMouseEnter;
            editor.ViewMouseHover += editor_ViewMouseHover;
        }

        /// <summary>
        /// Unsubscribe from editor events.
        /// </summary>
        private void UnregisterEditorEvents(SyntaxEditor editor)
        {
            Events.Dispose();
        }

        private void editor_TokenMouseEnter(object sender, EditorViewMouseEventArgs e)
        {
        }

        void editor_ViewMouseHover(object sender, EditorViewMouseEventArgs e)
        {
            //don't show tool tip if member list is already visible
            if (editor.IntelliPrompt.MemberList.Visible ||
               editor.IntelliPrompt.ParameterInfo.Visible)
                return;

            //no token
            IToken token = e.HitTestResult.Token;

            if (token == null)
                return;

            switch (token.Key)
            {
                //functions
                case "FunctionToken":
                    e.ToolTipText = GetFunctionQuickInfo(editor.Document.GetTokenText(token));
                    break;

                //table or field
                case "SquareStringDefaultToken":
                    e.ToolTipText = GetFieldOrTableQuickInfo(editor.Document.GetTokenText(token));
                    break;

                default:
                    break;
            }
        }

        private void editor_SmartIndent(object sender, SmartIndentEventArgs e)
        {

        }

        private void editor_KeyTyped(object sender, KeyTypedEventArgs e)
        {
            // Ctrl+Space style completion goes to the same handler as the completion trigger.
            if (e.Command is IntelliPromptCompleteWordCommand)
            {
                this.trigger_IntelliPromptCompleteWordCommand();

                return;
            }

            // move left
            if (e.Command is MoveLeftCommand)
            {
                if (!editor.IntelliPrompt.ParameterInfo.Visible)
                    return;

                // move left is beside comma
                if (editor.Document.Text[editor.Caret.Offset] == ',')
                    this.trigger_IntelliParameterDeilimiterTrigger();

                return;
            }

            // move right
            if (e.Command is MoveRightCommand)
            {
                if (!editor.IntelliPrompt.ParameterInfo.Visible)
                    return;

                // move right is after comma.
                if (editor.Caret.Offset > 0 &&
                    editor.Document.Text[editor.Caret.Offset - 1] == ',')

                    this.trigger_IntelliParameterDeilimiterTrigger();

                return;
            }
        }

        private void editor_DocumentTextChanged(object sender, DocumentModificationEventArgs e)
        {
        }

        private void editor_AutoReplacePerformed(object sender, AutoReplaceEventArgs e)
        {
        }

        private void editor_KeyTyping(object sender, KeyTypingEventArgs e)
        {
        }

        private void editor_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void editor_IntelliPromptParameterInfoParameterIndexChanged(object sender, EventArgs e)
        {
        }

        private void editor_IntelliPromptMemberListClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e.Cancel)
                return;
        }

        //trigger activate event handler
        private void editor_TriggerActivated(object sender, TriggerEventArgs e)
        {
            //hide previous windows
            switch (e.Trigger.Key)
            {
                case "FunctionStartTrigger":
                case "FunctionEndTrigger":
                case "IntelliParameterDeilimiterTrigger":
                case "FieldStartTrigger":
                case "FieldEndTrigger":

                    //hide any visual elements
                    HideIntelliMembers();
                    HideIntelliParameter();
                    break;
            }

            switch (e.Trigger.Key)
            {
                //formula
                case "FunctionStartTrigger":

                    this.trigger_FunctionStartTrigger();

                    break;

                case "FunctionEndTrigger":

                    this.trigger_FunctionEndTrigger();

                    break;

                //intelliprompt
                case "IntelliParameterDeilimiterTrigger":

                    this.trigger_IntelliParameterDeilimiterTrigger();

                    break;

                //table fields
                case "FieldStartTrigger":

                    this.trigger_FieldStartTrigger();

                    break;

                case "FieldEndTrigger":

                    this.trigger_FieldEndTrigger();

                    break;

                case "IntelliPromptCompleteWordCommand":

                    this.trigger_IntelliPromptCompleteWordCommand();

                    break;

                case "TableToFieldSeperatorTrigger":

                    this.trigger_TableToFieldSeperator();

                    break;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a list of functions based on the grouping.
        /// </summary>
        /// <param name="functionsGroup">group.</param>
        /// <returns>list.</returns>
        public AvailableFunctions GetFunctionsByGroup(AvailableFunctionGroups functionsGroup)
        {
            return _availableFunctions[functionsGroup];
        }

        /// <summary>
        /// Inserts functions on the caret.
        /// </summary>
        /// <param name="availableFunctionToAdd">functions to add.</param>
        public void InsertFunctionOnCaret(AvailableFunction availableFunctionToAdd)
        {
            if (availableFunctionToAdd == null)
                return;

            //at current position
            int caretPosition = editor.Caret.Offset;

            //text selected
            if (!string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                // With a selection, the inserted text starts at the selection's first offset, so
                // the caret is placed from there rather than from the caret.
                caretPosition = editor.SelectedView.Selection.FirstOffset;
            }

            if (string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                editor.Document.InsertText(DocumentModificationType.CollapseUndoUnit, editor.Caret.Offset,
                    availableFunctionToAdd.DisplayAs(AvailableDisplay.CodeSnippetShort));
            }
            else
            {
                editor.SelectedView.ReplaceSelectedText
                    (DocumentModificationType.CollapseUndoUnit,
                    availableFunctionToAdd.DisplayAs(AvailableDisplay.CodeSnippetShort));
            }

            //focus to the editor window.
            editor.Focus();

            //if no parameters go to end of )
            if (availableFunctionToAdd.Parameters.Count == 0)
            {
                //at end of (
                editor.Caret.Offset = caretPosition + availableFunctionToAdd.Name.Length + 2;
                return;
            }

            //if has parameters fire the trigger to show param in inteli prompt.
            //at end of ( ,
            editor.Caret.Offset = caretPosition + availableFunctionToAdd.Name.Length + 1;
            this.trigger_IntelliParameterDeilimiterTrigger();
        }

        /// <summary>
        /// Inserts field on the caret.
        /// </summary>
        /// <param name="availableFieldToAdd">field to add.</param>
        public void InsertFieldOnCaret(AvailableField availableFieldToAdd)
        {
            if (availableFieldToAdd == null)
                return;

            //at current position
            int caretPosition = editor.Caret.Offset;

            //text selected
            if (!string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                caretPosition = editor.SelectedView.Selection.FirstOffset;
            }

            if (string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                editor.Document.InsertText(DocumentModificationType.CollapseUndoUnit, editor.Caret.Offset,
                    availableFieldToAdd.FieldName);
            }
            else
            {
                editor.SelectedView.ReplaceSelectedText
                    (DocumentModificationType.CollapseUndoUnit,
                    availableFieldToAdd.FieldName);
            }

            //focus to the editor window.
            editor.Focus();

            // The caret goes FieldName.Length + 1 past the insertion start, e.g. a 7-character
            // name at 0 leaves it at 8.
            editor.Caret.Offset = caretPosition + availableFieldToAdd.FieldName.Length + 1;
        }

        /// <summary>
        /// Inserts table on the caret.
        /// </summary>
        /// <param name="availableTableToAdd">table to add.</param>
        public void InsertTableOnCaret(AvailableTable availableTableToAdd)
        {
            if (availableTableToAdd == null)
                return;

            //at current position
            int caretPosition = editor.Caret.Offset;

            //text selected
            if (!string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                caretPosition = editor.SelectedView.Selection.FirstOffset;
            }

            if (string.IsNullOrEmpty(editor.SelectedView.SelectedText))
            {
                editor.Document.InsertText(DocumentModificationType.CollapseUndoUnit, editor.Caret.Offset,
                    availableTableToAdd.TableName);
            }
            else
            {
                editor.SelectedView.ReplaceSelectedText
                    (DocumentModificationType.CollapseUndoUnit,
                    availableTableToAdd.TableName);
            }

            //focus to the editor window.
            editor.Focus();

            // The caret goes TableName.Length + 1 past the insertion start.
            editor.Caret.Offset = caretPosition + availableTableToAdd.TableName.Length + 1;
        }

        /// <summary>
        /// Insert function, field or table on caret.
        /// </summary>
        /// <param name="availableMemberToAdd"></param>
        public void InsertOnCaret(object availableMemberToAdd)
        {
            // Members of any other type are ignored.
            if (availableMemberToAdd is AvailableFunction)
            {
                InsertFunctionOnCaret((AvailableFunction)availableMemberToAdd);
                return;
            }

            if (availableMemberToAdd is AvailableField)
            {
                InsertFieldOnCaret((AvailableField)availableMemberToAdd);
                return;
            }

            if (availableMemberToAdd is AvailableTable)
            {
                InsertTableOnCaret((AvailableTable)availableMemberToAdd);
                return;
            }
        }

        /// <summary>
        /// Undo changes.
        /// </summary>
        public void Undo()
        {
            // Guarded so Undo on an empty history does nothing.
            if (!this.IsUndoEnabled)
                return;

            editor.Document.UndoRedo.Undo();
        }

        /// <summary>
        /// Redo changes.
        /// </summary>
        public void Redo()
        {
            // Guarded so Redo on an empty history does nothing.
            if (!this.IsRedoEnabled)
                return;

            editor.Document.UndoRedo.Redo();
        }

        /// <summary>
        /// Intelli prompt current caret.
        /// </summary>
        public void AutoComplete()
        {
            this.trigger_IntelliPromptCompleteWordCommand();
        }

        #endregion

        #region Dispose & Component Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Background parsing is stopped and events dropped only on an explicit dispose with a
            // component container.
            if (disposing && (components != null))
            {
                //no background parsing.
                SemanticParserService.Stop();

                //no events
                UnregisterEditorEvents(editor);

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ActiproSoftware.SyntaxEditor.Document document = new ActiproSoftware.SyntaxEditor.Document();
            this.editor = new ActiproSoftware.SyntaxEditor.SyntaxEditor();
            this.SuspendLayout();
            this.editor.DefaultContextMenuEnabled = false;
            this.editor.Dock = System.Windows.Forms.DockStyle.Fill;
            document.AutoCaseCorrectEnabled = true;
            this.editor.Document = document;
            this.editor.IndentationGuidesVisible = false;
            this.editor.IndentType = ActiproSoftware.SyntaxEditor.IndentType.Block;
            this.editor.IndicatorMarginVisible = false;
            this.editor.IndicatorMarginWidth = 0;
            this.editor.IntelliPrompt.ParameterInfo.HideOnParentFormDeactivate = true;
            this.editor.LineNumberMarginWidth = 0;
            this.editor.Location = new System.Drawing.Point(0, 0);
            this.editor.Margin = new System.Windows.Forms.Padding(4);
            this.editor.Name = "editor";
            this.editor.ScrollBarType = ActiproSoftware.SyntaxEditor.ScrollBarType.VerticalAutoHide;
            this.editor.Size = new System.Drawing.Size(476, 73);
            this.editor.SplitType = ActiproSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            this.editor.TabIndex = 0;
            this.editor.UserMarginWidth = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editor);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "TransformationsSyntaxEditorControl";
            this.Size = new System.Drawing.Size(476, 73);
            this.ResumeLayout(false);
        }
        private ActiproSoftware.SyntaxEditor.SyntaxEditor editor;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #endregion
    }
}
