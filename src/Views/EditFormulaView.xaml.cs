/*
 * Builds a logical formula in a dialog. Each token added to the text box is also recorded in a
 * working list as an Operator with its text, start index and type. When the data context is set,
 * the key's formula text and a copy of its operator list are loaded. Buttons and typed keys then
 * go through the AddOperator methods. Each method finds the token with the largest position,
 * checks its type, and appends only if that token may be followed by the new one, then colours it
 * and derives its start index from the total text length. Backspace, the delete button and
 * GetTextPoint turn stored indexes back into text positions. Save writes the text and list back to
 * the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Configurator.ViewModels;
using System.Windows.Input;
using System.Windows.Media;
using Configurator.Models;

namespace Configurator.Views
{
    /// <summary>
    /// Логика взаимодействия для EditFormulaView.xaml
    /// </summary>
    public partial class EditFormulaView : Window
    {
        /// <summary>
        /// Working copy of the formula's tokens. Most methods treat the token with the largest
        /// position as the last one, not the last list entry. The delete button is the exception
        /// and uses list order.
        /// </summary>
        protected List<Operator> _operators;
        /// <summary>
        /// Holds the previous key when it was 'л' or 'в', so the next letter can complete a
        /// two-letter token. Every other input resets it to a space.
        /// </summary>
        protected char buffer;

        public EditFormulaView()
        {
            InitializeComponent();

            // The text and token list are loaded only when a view model is assigned. Until then
            // _operators is null, and the input handlers depend on this load having happened.
            DataContextChanged += OnDataContextChanged;
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            // The text box starts with the saved formula text. Stored token positions are
            // character indexes into this text.
            FormulaTextBox.Text = ((EditFormulaViewModel)DataContext).Address.Key.Data;
            // The list is copied, so adding or removing tokens changes nothing on the key until
            // OnSaveClick assigns the list back.
            _operators = new List<Operator>(((EditFormulaViewModel)DataContext).Address.Key.Operators);

            // Получаем все элементы, содержащие операторы и заменяем их на новые
            foreach (Operator op in _operators.Where(x => x.GetType().Equals(LogicalFormulaOperators.ATN) || x.GetType().Equals(LogicalFormulaOperators.ATND)).ToList())
            {
                // ATN and ATND parts are replaced by new Operator objects, so SetName and SetType in
                // this dialog act on those objects. The loop walks a ToList snapshot because setting
                // an item through the indexer while enumerating the same list would throw.
                if (op.GetType().Equals(LogicalFormulaOperators.ATN) || op.GetType().Equals(LogicalFormulaOperators.ATND))
                {
                    Models.Operator new_op = new Operator(op.GetName(), op.GetPosition(), op.GetType());
                    _operators[_operators.IndexOf(op)] = new_op;
                }
            }
        }
        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is down. It throws
            // InvalidOperationException otherwise, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void OnTitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // Restores a maximized window under the cursor before dragging. With a restore width of
            // 400 the left edge goes 220 px left of the cursor and the top 20 px above it.
            if (e.LeftButton == MouseButtonState.Pressed && this.IsFocused == true && this.WindowState == WindowState.Maximized)
            {
                Point point = this.PointToScreen(e.MouseDevice.GetPosition(this));
                this.Left = point.X - (this.RestoreBounds.Width * 0.55);
                this.Top = point.Y - 20;
                this.WindowState = WindowState.Normal;
                this.DragMove();
            }
        }

        private void MinimizeClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Appends a two-letter range token in DodgerBlue and records it as RXSTART. It is accepted
        /// on an empty formula, or when the last token is RXEND, MARK, or an opening parenthesis.
        /// It is silently ignored otherwise.
        /// </summary>
        public void AddOperatorRangeValue(string value)
        {
            if (_operators.Count > 0)
            {
                // Aggregate without a seed starts from the first element and keeps the one with
                // the larger position. On equal positions the earlier list entry stays, because
                // the comparison is strict.
                Models.Operator max = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max);
                // A range may start a formula, follow a finished range (RXEND), follow a mark, or
                // follow "(". A ")" is stored with the same RPAREN type, so the name is checked as
                // well.
                if (max.GetType().Equals(LogicalFormulaOperators.RXEND) || max.GetType().Equals(LogicalFormulaOperators.MARK) || (max.GetType().Equals(LogicalFormulaOperators.RPAREN) && max.GetName().Equals("(")))
                {

                    FormulaTextBox.AppendText(value);
                    // Steps back from the content end past the trailing line break and the two new
                    // characters, so only those two characters are coloured.
                    FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 2)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                    FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.DodgerBlue);
                    FormulaTextBox.SelectAll();
                    // SelectAll is used to read the whole text length. That length minus the two
                    // token characters and a two-character line break gives the start index. For
                    // example, "!Пж\r\n" has length 5, and 5 - 4 = 1 is where "П" starts.
                    _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 4, LogicalFormulaOperators.RXSTART));


                }

            }
            else
            {
                // With no tokens yet, a range token can always start the formula.
                FormulaTextBox.AppendText(value);
                FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 2)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.DodgerBlue);
                FormulaTextBox.SelectAll();
                _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 4, LogicalFormulaOperators.RXSTART));

            }
        }
        /// <summary>
        /// Appends a one-character range end ("&amp;" or "^") in Lime as RXEND. It is accepted only
        /// after a completed group (ATN), a multiplier, or a closing parenthesis. On an empty list
        /// nothing is added.
        /// </summary>
        public void AddOperatorRangeValueEnd(string value)
        {
            if (_operators.Count > 0)
            {
                Models.Operator max = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max);
                // An ATND group is not listed, so a range cannot be closed until a second digit
                // has turned its group into ATN.
                if (max.GetType().Equals(LogicalFormulaOperators.ATN) || max.GetType().Equals(LogicalFormulaOperators.MUL) || (max.GetType().Equals(LogicalFormulaOperators.RPAREN) && max.GetName().Equals(")")))
                {

                    FormulaTextBox.AppendText(value);
                    FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                    FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Lime);
                    FormulaTextBox.SelectAll();
                    // One character plus a two-character line break is subtracted. For example,
                    // "Пж****&\r\n" has length 9, and 9 - 3 = 6 is the index of "&".
                    _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RXEND));


                }
            }
        }

        /// <summary>
        /// Appends "!" in Lime as a MARK token. It is allowed at the start, after a range end, or
        /// after any parenthesis token, either "(" or ")".
        /// </summary>
        public void AddOperatorMarkControl()
        {
            if (_operators.Count > 0)
            {
                long type_max_operator = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max).GetType();
                // Only the type of the last token is needed here, so it is taken straight from the
                // Aggregate result.
                if (type_max_operator.Equals(LogicalFormulaOperators.RXEND) || type_max_operator.Equals(LogicalFormulaOperators.RPAREN))
                {

                    FormulaTextBox.AppendText("!");
                    FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                    FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Lime);
                    FormulaTextBox.SelectAll();
                    _operators.Add(new Models.Operator("!", FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.MARK));

                }

            }
            else
            {
                FormulaTextBox.AppendText("!");
                FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Lime);
                FormulaTextBox.SelectAll();
                _operators.Add(new Models.Operator("!", FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.MARK));

            }
        }

        /// <summary>
        /// Extends the last token by one typed character and sets its type to ATN. It is reached
        /// from OnSelfTextInput when the last token is ATND. The token keeps its position, and its
        /// new name is read back from the replaced text.
        /// </summary>
        public void ChangeOperatorAtnToTypeD(string value)
        {
            var max = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max);
            // The token's span runs from its start index over its length. GetTextPoint converts
            // both ends into document positions.
            FormulaTextBox.Selection.Select(GetTextPoint(max.GetPosition()), GetTextPoint(max.GetPosition() + max.GetLength()));
            // Reading and writing Selection.Text replaces the selected characters with themselves
            // plus the new digit.
            FormulaTextBox.Selection.Text += value;
            // The name is read from the text box after the edit, so it matches what is displayed.
            max.SetName(FormulaTextBox.Selection.Text);
            max.SetType(LogicalFormulaOperators.ATN);
            FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.White);
            FormulaTextBox.SelectAll();
        }

        /// <summary>
        /// Appends the multiplier "****" in White as MUL. It is accepted only directly after a
        /// range start (RXSTART) and ignored in every other state, including an empty formula.
        /// </summary>
        public void AddOperatorMul()
        {
            if (_operators.Count > 0)
            {
                long type_max_operator = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max).GetType();
                if (type_max_operator.Equals(LogicalFormulaOperators.RXSTART))
                {

                    FormulaTextBox.AppendText("****");
                    FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 4)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                    FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.White);
                    FormulaTextBox.SelectAll();
                    // Four characters plus the line break are subtracted. For example,
                    // "Пж****\r\n" has length 8, and 8 - 6 = 2 is where the multiplier starts.
                    _operators.Add(new Models.Operator("****", FormulaTextBox.Selection.Text.Length - 6, LogicalFormulaOperators.MUL));


                }
            }
        }

        /// <summary>
        /// Appends a parenthesis in Purple. Both "(" and ")" are stored as RPAREN and told apart by
        /// name. A closing parenthesis is accepted only while opening ones outnumber closing ones.
        /// </summary>
        public void AddOperatorParen(string value)
        {
            if (_operators.Count > 0)
            {
                Models.Operator max = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max);
                long type = max.GetType();
                // After a range end or a mark only "(" is accepted. A ")" in that state is
                // ignored.
                if (type.Equals(LogicalFormulaOperators.RXEND)
                    || type.Equals(LogicalFormulaOperators.MARK))
                {
                    if (value.Equals("("))
                    {
                        FormulaTextBox.AppendText(value);
                        FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                        FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Purple);
                        FormulaTextBox.SelectAll();
                        _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RPAREN));
                    }
                }
                else if (type.Equals(LogicalFormulaOperators.RPAREN))
                {
                    // After a parenthesis only the same kind may follow, so "(" can stack on "("
                    // and ")" on ")". Switching from "(" to ")" directly is refused here.
                    if (value.Equals(max.GetName()))
                    {
                        if (value == ")")
                        {
                            // Counts names across the whole list. With two "(" and one ")" one
                            // more ")" is accepted, and with two of each it is refused.
                            if (_operators.Where(x => x.GetName().Equals("(")).Count() > _operators.Where(x => x.GetName().Equals(")")).Count())
                            {
                                FormulaTextBox.AppendText(value);
                                FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                                FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Purple);
                                FormulaTextBox.SelectAll();
                                _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RPAREN));
                            }
                        }
                        else
                        {
                            FormulaTextBox.AppendText(value);
                            FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                            FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Purple);
                            FormulaTextBox.SelectAll();
                            _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RPAREN));
                        }
                    }
                }
                else if (type.Equals(LogicalFormulaOperators.ATN) || type.Equals(LogicalFormulaOperators.MUL))
                {
                    // After a finished group or a multiplier only ")" may follow, and only if
                    // there is an unmatched "(".
                    if (value == ")"
                        && _operators.Where(x => x.GetName() == "(").Count() > _operators.Where(x => x.GetName() == ")").Count())
                    {
                        FormulaTextBox.AppendText(value);
                        FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                        FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Purple);
                        FormulaTextBox.SelectAll();
                        _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RPAREN));
                    }
                }
            }
            else
            {
                // On an empty formula only "(" may start it.
                if (value == "(")
                {
                    FormulaTextBox.AppendText(value);
                    FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                    FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.Purple);
                    FormulaTextBox.SelectAll();
                    _operators.Add(new Models.Operator(value, FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.RPAREN));
                }
            }
        }

        /// <summary>
        /// Appends the configuration number followed by the typed digit in White and records it as
        /// ATND. It is reached from OnSelfTextInput when the last token is a range start.
        /// </summary>
        public void AddOperatorAtn(string value)
        {
            FormulaTextBox.AppendText(((EditFormulaViewModel)DataContext).Configuration.Number + value);
            FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 3)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

            FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.White);
            FormulaTextBox.SelectAll();
            // The name repeats the appended text. The position subtracts three characters plus the
            // line break, so a three-character group after "Пж" gives 7 - 5 = 2.
            _operators.Add(new Models.Operator(((EditFormulaViewModel)DataContext).Configuration.Number + value, FormulaTextBox.Selection.Text.Length - 5, LogicalFormulaOperators.ATND));
        }
        private void OnAddOperatorClick(object sender, RoutedEventArgs e)
        {
            // Button captions are matched as strings. Letter captions and symbols go through the
            // same checked methods as typed keys.
            switch (((Button)sender).Content)
            {
                case "Пж":
                case "Вы":
                case "Ош":
                case "Тр":
                case "Ла":
                case "Лб":
                case "Ак":
                case "Вк":
                    {
                        AddOperatorRangeValue(((Button)sender).Content.ToString());
                    }
                    break;
                case "&":
                case "^":
                    {
                        AddOperatorRangeValueEnd(((Button)sender).Content.ToString());
                    }
                    break;
                // A digit button appends its digit directly as an ATND token. Unlike typed digits,
                // it does not check the type of the last token.
                case string s when (s[0] >= '0' && s[0] <= '9'):
                    {
                        FormulaTextBox.AppendText(((Button)sender).Content.ToString());
                        FormulaTextBox.Selection.Select(FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-(Environment.NewLine.Length + 1)), FormulaTextBox.Document.ContentEnd.GetPositionAtOffset(-Environment.NewLine.Length));

                        FormulaTextBox.Selection.ApplyPropertyValue(TextBlock.ForegroundProperty, Brushes.White);
                        FormulaTextBox.SelectAll();
                        // One character plus the line break is subtracted, the same as for the
                        // other single-character tokens.
                        _operators.Add(new Models.Operator(((Button)sender).Content.ToString(), FormulaTextBox.Selection.Text.Length - 3, LogicalFormulaOperators.ATND));
                    }
                    break;
                case "!":
                    {
                        AddOperatorMarkControl();
                    }
                    break;
                case "*":
                    {
                        AddOperatorMul();
                    }
                    break;
                case "(":
                case ")":
                    {
                        AddOperatorParen(((Button)sender).Content.ToString());
                    }
                    break;
            }
        }
        /// <summary>
        /// Removes the most recently added list entry and its characters from the text. This is
        /// list order, which can differ from the largest position that Backspace uses.
        /// </summary>
        private void OnDeleteOperatorClick(object sender, RoutedEventArgs e)
        {
            if (_operators.Count > 0)
            {
                // The span starts at the token's index and covers its length. Clearing the
                // selection removes exactly those characters.
                FormulaTextBox.Selection.Select(GetTextPoint(_operators[_operators.Count - 1].GetPosition()), GetTextPoint(_operators[_operators.Count - 1].GetLength() + _operators[_operators.Count - 1].GetPosition()));
                FormulaTextBox.Selection.Text = "";
                _operators.RemoveAt(_operators.Count - 1);
            }

        }
        /// <summary>
        /// Only Backspace is handled. It acts on the token with the largest position and keeps the
        /// list in step with the text.
        /// </summary>
        private void OnSelfPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Back:
                    if (_operators.Count > 0)
                    {
                        // This finds the last token by position, so a token reverted to ATND by an
                        // earlier Backspace is still found at its old start.
                        var maxn = _operators.Aggregate((max, x) => max == null || x.GetPosition() > max.GetPosition() ? x : max);
                        // Backspace on an ATN group undoes only its extra digit. The part stays in
                        // the list as ATND, its last character cut from the name and the text.
                        if (maxn != null && maxn.GetType().Equals(LogicalFormulaOperators.ATN))
                        {
                            maxn.SetType(LogicalFormulaOperators.ATND);
                            // GetLength is read again after the name is shortened. The
                            // one-character span that follows therefore starts right after the
                            // shortened length, where the cut character sits.
                            maxn.SetName(maxn.GetName().Substring(0, maxn.GetLength() - 1));
                            TextPointer start_text = GetTextPoint(maxn.GetPosition() + maxn.GetLength());
                            TextPointer end_text = GetTextPoint(maxn.GetPosition() + maxn.GetLength() + 1);
                            FormulaTextBox.Selection.Select(start_text, end_text);
                            FormulaTextBox.Selection.Text = "";
                        }
                        else if (maxn != null)
                        {
                            // Any other token type is removed whole: its characters are cleared
                            // and it is taken out of the list.
                            TextPointer start_text = GetTextPoint(maxn.GetPosition());
                            TextPointer end_text = GetTextPoint(maxn.GetPosition() + maxn.GetLength());
                            FormulaTextBox.Selection.Select(start_text, end_text);
                            FormulaTextBox.Selection.Text = "";
                            _operators.Remove(maxn);
                        }
                    }
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Turns a character index into a TextPointer by walking insertion positions from the start
        /// of the content. Index 0 gives the first insertion position and each step moves one
        /// further. It expects a non-negative index inside the text.
        /// </summary>
        public TextPointer GetTextPoint(int pos)
        {
            TextPointer result = FormulaTextBox.Document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            for (int i = 0; i != pos; i++)
            {
                result = result.GetNextInsertionPosition(LogicalDirection.Forward);
            }
            return result;
        }
        /// <summary>
        /// Commits both the text and the working list to the key, so stored positions and text stay
        /// consistent. Closing by any other button leaves the key unchanged.
        /// </summary>
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            ((EditFormulaViewModel)DataContext).Address.Key.Data = FormulaTextBox.Text;
            ((EditFormulaViewModel)DataContext).Address.Key.Operators = _operators;

            Close();
        }
        /// <summary>
        /// Maps typed characters to tokens. Digits extend or start a group depending on the last
        /// token. Symbols go to the same methods as the buttons. Cyrillic letters build range
        /// names, with "л" and "в" held in buffer for the next key.
        /// </summary>
        private void OnSelfTextInput(object sender, TextCompositionEventArgs e)
        {
            bool rus = false;

            if (!e.Text.Equals(String.Empty))
            {
                switch (e.Text)
                {
                    // A digit does nothing on an empty formula. It also does nothing when the last
                    // token is neither RXSTART nor ATND.
                    case string s when (s[0] >= '0' && s[0] <= '9'):
                        // Проверка если последний оператор типа ATND то оператор доп. цифра в логуправляющей формуле
                        // иначе основная цифра
                        if (_operators.Count > 0)
                        {
                            Models.Operator max = _operators.Aggregate((max, op) => max == null || op.GetPosition() > max.GetPosition() ? op : max);
                            if (max != null)
                            {
                                // RXSTART starts a new group and ATND gets its second digit. After
                                // that the token is ATN, and further digits are ignored until
                                // Backspace reverts it.
                                switch (max.GetType())
                                {
                                    case LogicalFormulaOperators.RXSTART:
                                        //если не ATND, значит новая последовательность
                                        AddOperatorAtn(s);
                                        break;
                                    case LogicalFormulaOperators.ATND:
                                        // Если его тип поменяли на ATND значит начато строчение дополнительной последовательности
                                        ChangeOperatorAtnToTypeD(s);
                                        break;

                                }
                            }
                        }
                        break;
                    // Only the letter is remembered here and nothing is appended. The next key
                    // decides which token "л" starts.
                    case "л":
                    case "Л":
                        buffer = 'л';
                        rus = true;
                        break;
                    case "в":
                    case "В":
                        buffer = 'в';
                        rus = true;
                        break;

                    // "к" completes "Вк" only when the previous key was "в". On its own it adds
                    // nothing.
                    case "к":
                    case "К":
                        if (buffer == 'в')
                        {
                            AddOperatorRangeValue("Вк");
                        }
                        break;
                    case "ы":
                    case "Ы":
                        if (buffer == 'в')
                        {
                            AddOperatorRangeValue("Вы");
                        }
                        break;
                    case "б":
                    case "Б":
                        if (buffer == 'л')
                        {
                            AddOperatorRangeValue("Лб");
                        }
                        break;
                    // "т", "о" and "п" each stand alone and need no earlier key.
                    case "т":
                    case "Т":
                        AddOperatorRangeValue("Тр");
                        break;
                    // "а" after "л" gives "Ла". Otherwise it gives "Ак", so "а" is never ignored.
                    case "а":
                    case "А":
                        if (buffer == 'л')
                        {
                            AddOperatorRangeValue("Ла");
                        }
                        else
                        {
                            AddOperatorRangeValue("Ак");
                        }

                        break;
                    case "о":
                    case "О":
                        AddOperatorRangeValue("Ош");
                        break;
                    case "П":
                    case "п":
                        AddOperatorRangeValue("Пж");
                        break;
                    case "&":
                    case "^":
                        AddOperatorRangeValueEnd(e.Text);
                        break;
                    case "!":
                        AddOperatorMarkControl();
                        break;
                    case "*":
                        AddOperatorMul();
                        break;
                    case "(":
                    case ")":
                        AddOperatorParen(e.Text);
                        break;

                }

            }
            // Any key other than "л" or "в" clears the remembered letter. A pair like "в", "к"
            // therefore works only when the two keys are typed one after the other.
            if (!rus) { buffer = ' '; }


        }

    }
}
