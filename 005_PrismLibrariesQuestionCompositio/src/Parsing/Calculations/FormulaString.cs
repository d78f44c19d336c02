/*
 * Keeps a formula in two forms at once: a display buffer, where collapsible regions may show a
 * short collapsed text, and a CalcTokenizer whose tokens cover the fully expanded text. The
 * Regions collection ties the two together: each region spans one token or one dotted metadata
 * chain and carries both a display range and an expanded range. Insert and Remove first convert a
 * display offset to an expanded offset using the current regions, then edit the buffer and the
 * tokenizer, and finally rescan the tokens with the forward search helpers to rebuild the regions.
 * Regions whose text and position are unchanged are reused, so they keep their collapsed state.
 * Collapse and expand events from the regions shift the display offsets of every later region.
 */
using System;
using System.Text;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Lexing;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// A specialized string used for manipulating the visual presentation of a formula
    /// without effecting its actual value.
    /// </summary>
    /// <remarks>
    /// The FormulaString class provides abstraction of the manipulation of 
    /// PSQ formulas.  It tracks collapsible regions of UAL elements within the formula
    /// and can be used as a basis for the implementation of a text control for PSQ
    /// formulas and UAL.
    /// </remarks>
    public class FormulaString
    {
        #region Private Members

        /// <summary>
        /// Its Tokens describe the fully expanded text; the offsets passed to its Insert and
        /// Remove, and the token offsets the search helpers use, are expanded offsets, not display
        /// offsets.
        /// </summary>
        CalcTokenizer tokenizer;
        /// <summary>
        /// Set by the parameterless constructor and the parser constructor; the constructor that
        /// takes a tokenizer leaves it null.
        /// </summary>
        CalcParseTree parseTree;

        /// <summary>
        /// Held in left-to-right order, with display offsets that run on without gaps after an
        /// edit. Insert and Remove attach this instance's collapse and expand handlers to the
        /// regions they add, and detach them from the regions they drop.
        /// </summary>
        FormulaStringRegionCollection regions;

        private StringBuilder toString;
        private StringBuilder toExpandedString;

        /// <summary>
        /// The display text: a collapsed region occupies its display span here rather than its
        /// expanded text. Value returns it unchanged, and ExpandedValue rebuilds the expanded form
        /// from it.
        /// </summary>
        private StringBuilder stringBuilder;

        CalcParseTree parser;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a formula string.
        /// </summary>
        public FormulaString()
        {
            // Starts empty, with no tokens, no regions and an empty buffer, so the first Insert
            // maps offset 0 to expanded offset 0.
            tokenizer = new CalcTokenizer();
            parseTree = new CalcParseTree();

            regions = new FormulaStringRegionCollection();

            toString = null;
            toExpandedString = new StringBuilder();

            stringBuilder = new StringBuilder();
        }

        /// <summary>
        /// Takes an existing tokenizer but starts with no regions and an empty buffer, so the
        /// tokens it already holds show up in Regions only when the next Insert rebuilds the
        /// regions from all tokens; parseTree stays null.
        /// </summary>
        internal FormulaString(CalcTokenizer tokenizer)
        {
            this.tokenizer = tokenizer;

            regions = new FormulaStringRegionCollection();

            toString = null;
            toExpandedString = new StringBuilder();

            stringBuilder = new StringBuilder();
        }

        /// <summary>
        /// This constructor sets the parse tree and the builder, and starts with an empty tokenizer
        /// and no regions.
        /// </summary>
        internal FormulaString(CalcParseTree parser)
        {
            // A null parser throws before any field is assigned.
            if (parser == null)
            {
                throw new ArgumentNullException("parser");
            }

            this.parseTree = parser;

            // This overload always makes a fresh tokenizer, and it leaves toString and
            // toExpandedString at their default null.
            tokenizer = new CalcTokenizer();
            regions = new FormulaStringRegionCollection();

            stringBuilder = new StringBuilder();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts the given string into this formula string at the given offset.
        /// </summary>
        /// <param name="offset">The offset to insert the given string at.</param>
        /// <param name="subString">The string to insert.</param>
        /// <param name="collapseNewRegions">Reserved; has no effect.</param>
        public void Insert(int offset, string subString, bool collapseNewRegions)
        {
            Insert(offset, subString);
        }

        /// <summary>
        /// Inserts the given string into this formula string at the given offset.
        /// </summary>
        /// <param name="offset">The offset to insert the given string at.</param>
        /// <param name="subString">The string to insert.</param>
        public void Insert(int offset, string subString)
        {
            // The tokenizer takes the text at its expanded offset and the regions are rebuilt from
            // its tokens; a region before or after the inserted text that is unchanged is kept, with
            // its collapsed state.
            int expandedOffset = ConvertGivenOffsetToOffsetInFullExpandMode(offset);
            // The conversion must run before anything changes, because it reads the current
            // regions. The buffer is edited at the display offset and the tokenizer at the
            // expanded one.
            stringBuilder.Insert(offset, subString);
            tokenizer.Insert(expandedOffset, subString);

            // newRegions collects the rebuilt list in token order. movedRegions collects reused
            // regions that lie after the inserted text, whose expanded offsets still have to be
            // shifted.
            FormulaStringRegionCollection newRegions = new FormulaStringRegionCollection();
            FormulaStringRegionCollection movedRegions = new FormulaStringRegionCollection();
            int tokenIndex = 0;
            // Each token is visited once. A token that starts a metadata expression (an identifier
            // run or a bracketed identifier, optionally chained by periods) takes the whole chain
            // into one collapsible region; any other token becomes a one-token region.
            while (tokenIndex < tokenizer.Tokens.Count)
            {
                Token token = tokenizer.Tokens[tokenIndex];
                int endTokenIndex = ForwardFindMetaDataExpression(token.Offset);
                FormulaStringRegion region;
                if (endTokenIndex > -1)
                {
                    // The range includes endTokenIndex, hence the +1. For tokens '[', 'A', ']',
                    // '.', 'b' at indexes 0 to 4, the region holds 5 tokens, with expanded text
                    // "[A].b", collapsed text "b" and expanded offsets 0 to 4.
                    TokenCollection regionTokens = tokenizer.Tokens.GetRange(tokenIndex, endTokenIndex - tokenIndex + 1);
                    region = new FormulaStringRegion(regionTokens.GetText(), GetCollapsedTextForMetaDataExpression(tokenIndex, endTokenIndex), true,
                                                     token.Offset,
                                                     tokenizer.Tokens[endTokenIndex].Offset + tokenizer.Tokens[endTokenIndex].Text.Length - 1,
                                                     regionTokens);
                    tokenIndex = endTokenIndex + 1;
                }
                else
                {
                    // A one-token region's end offset is inclusive: a "+" token at expanded offset
                    // 7 spans 7 to 7.
                    region = new FormulaStringRegion(token.Text, token.Offset, token.Offset + token.Text.Length - 1, tokenizer.Tokens.GetRange(tokenIndex, 1));
                    tokenIndex++;
                }

                // A region after the inserted text stood subString.Length characters earlier.
                int shift = (region.ExpandedStartOffset >= expandedOffset + subString.Length) ? subString.Length : 0;
                // Only a region lying wholly before the insertion point, or wholly after the
                // inserted text, is looked up; a region that touches the inserted span is always
                // new. For "ab" inserted at expanded offset 5, a region now starting at 9 is
                // looked up at its old start 7, a region ending at 4 is looked up at its own
                // start, and a region spanning 3 to 6 gets no lookup.
                FormulaStringRegion existingRegion = null;
                if (shift > 0 || region.ExpandedEndOffset < expandedOffset)
                {
                    existingRegion = this.Regions.FindRegionByExpandedOffset(region.ExpandedStartOffset - shift);
                }

                // A match needs the same expanded text, the same start once the shift is undone,
                // and the same collapsibility. The old object is then kept, so its collapsed state
                // and its already attached handlers carry over.
                if (existingRegion != null && (existingRegion.ExpandedText == region.ExpandedText) && (existingRegion.ExpandedStartOffset + shift == region.ExpandedStartOffset) && (existingRegion.IsCollapsible == region.IsCollapsible))
                {
                    if (shift > 0)
                    {
                        movedRegions.Add(existingRegion);
                    }
                    region = existingRegion;
                }
                else
                {
                    // Only a newly built region gets the handlers, so a reused region is never
                    // subscribed twice.
                    region.OnCollapse += new RegionEventHandler(FormulaString_OnCollapse);
                    region.OnExpand += new RegionEventHandler(FormulaString_OnExpand);
                }

                newRegions.Add(region);
            }

            // An old region that was not carried into the new list loses both handlers. Otherwise,
            // collapsing it later would run a handler in which Regions.IndexOf returns -1, and the
            // loop there would shift every region.
            for (int i = 0; i < this.Regions.Count; i++)
            {
                if (!newRegions.Contains(this.Regions[i]))
                {
                    this.Regions[i].OnCollapse -= new RegionEventHandler(FormulaString_OnCollapse);
                    this.Regions[i].OnExpand -= new RegionEventHandler(FormulaString_OnExpand);
                }
            }

            // The shift is applied only after the scan, because FindRegionByExpandedOffset in the
            // loop must still compare against the old offsets.
            for (int i = 0; i < movedRegions.Count; i++)
            {
                movedRegions[i].AdjustExpandedOffsetBy(subString.Length);
            }

            // The regions are laid out one after another from the start, so their display offsets
            // leave no gaps.
            int startOffset = 0;
            // Display offsets are reassigned from 0, each region starting one past the EndOffset
            // of the one before, read back after SetStartOffset; regions with display lengths 3, 1
            // and 5 get starts 0, 3 and 4.
            for (int i = 0; i < newRegions.Count; i++)
            {
                newRegions[i].SetStartOffset(startOffset);
                startOffset = newRegions[i].EndOffset + 1;
            }

            // Clearing and refilling keeps the same collection object, so a reference taken
            // earlier from Regions still sees the new list.
            this.Regions.Clear();
            this.Regions.InsertRange(0, newRegions);

            toString = null;
            toExpandedString = null;
        }

        /// <summary>
        /// Removes characters starting at the given offset from this formula string.
        /// </summary>
        /// <param name="offset">The offset of the first character to remove.</param>    
        /// <param name="length">The number of characters to remove, starting at the given offset.</param>            
        public void Remove(int offset, int length)
        {
            // Negative values are rejected first, then the bounds are checked against the current
            // Value. Because offset must be below Value.Length, a call on an empty string throws
            // even with length 0; Clear checks for that case, and a Replace at the very end of
            // Value also throws here.
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(offset));
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(length));
            }

            if (offset >= Value.Length)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(offset, Value.Length));
            }

            // With Value length 10, offset 8 and length 3, the last index would be 10, so the call
            // throws and reports 10.
            if (offset + length > Value.Length)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(offset + length - 1, Value.Length));
            }

            FormulaStringRegion startRegion, endRegion;

            // Both ends are looked up by display offset; the end uses the last character removed,
            // not one past it.
            startRegion = this.Regions.FindRegionByOffset(offset);
            endRegion = this.Regions.FindRegionByOffset(offset + length - 1);

            // A collapsed region may be cut only at its first or last display character. For a
            // collapsed "Total" at display 10 to 14, offset 12 throws, while 10 or 14 passes.
            if (startRegion.IsCollapsed && (offset > startRegion.StartOffset) && offset < startRegion.EndOffset)
            {
                throw new InvalidOperationException("Cannot remove characters from the middle of a collapsed region.");
            }

            int removeEndOffset = offset + length - 1;

            // The same rule applies to the last removed character, checked against the region that
            // holds it.
            if (endRegion.IsCollapsed && (removeEndOffset > endRegion.StartOffset) && removeEndOffset < endRegion.EndOffset)
            {
                throw new InvalidOperationException("Cannot remove characters from the middle of a collapsed region.");
            }

            // Zero length returns only after all the checks, so an invalid offset or a cut into a
            // collapsed region still throws.
            if (length == 0)
            {
                return;
            }

            FormulaStringModificationCollection newModifications = new FormulaStringModificationCollection();

            // The start snaps back to the first display character of a collapsed start region, and
            // a collapsed end region stretches length up to its last display character.
            if (startRegion.IsCollapsed)
            {
                offset = startRegion.StartOffset;
            }
            if (endRegion.IsCollapsed)
            {
                length = endRegion.EndOffset - offset + 1;
            }

            // The buffer is edited with the adjusted offset and length, before the regions change.
            stringBuilder.Remove(offset, length);

            int startRegionIndex, endRegionIndex;

            startRegionIndex = this.Regions.IndexOf(startRegion);
            endRegionIndex = this.Regions.IndexOf(endRegion);

            int startExpandedOffset, tokensToRemove;

            // Converted while the regions still hold their old offsets, so the display offset maps
            // into the old expanded text where the removal begins.
            startExpandedOffset = ConvertGivenOffsetToOffsetInFullExpandMode(offset);

            tokensToRemove = 0;

            // tokensToRemove counts expanded characters. A collapsed "Total" standing for
            // "[Sales].[Total]" removes 15 expanded characters. An uncollapsed region removes
            // length characters, since its display and expanded characters match one to one. A
            // span across regions is measured up to the expanded position of its last display
            // character, or up to the expanded end of a collapsed end region.
            if (startRegion == endRegion)
            {
                if (startRegion.IsCollapsed)
                {
                    tokensToRemove = startRegion.ExpandedText.Length;
                }
                else
                {
                    tokensToRemove = length;
                }
            }
            else
            {
                if (!endRegion.IsCollapsed)
                {
                    tokensToRemove = ConvertGivenOffsetToOffsetInFullExpandMode(offset + length - 1) - startExpandedOffset + 1;
                }
                else
                {
                    tokensToRemove = endRegion.ExpandedEndOffset - startExpandedOffset + 1;
                }
            }

            // After this call the tokens describe the new expanded text, while the regions still
            // describe the old one; the rescan below compares the two.
            tokenizer.Remove(startExpandedOffset, tokensToRemove);

            int startTokenIndex = 0;

            // The token at expanded offset 0 is looked up, with index 0 as the fallback, so in
            // either case the rescan walks the tokens from the first one.
            Token token = tokenizer.Tokens.FindTokenAt(startTokenIndex);
            int tokenIndex;
            if (token != null)
            {
                tokenIndex = tokenizer.Tokens.IndexOf(token);
            }
            else
            {
                tokenIndex = 0;
            }

            FormulaStringRegionCollection newRegions = new FormulaStringRegionCollection();
            // regionIndexToStart stays -1 until the first old region that differs is found;
            // regionIndexToEnd defaults to the last old region, so everything from the start index
            // on is replaced if no unchanged tail is found.
            int regionIndexToStart = -1;
            int regionIndexToEnd = this.Regions.Count - 1;

            while (tokenIndex < tokenizer.Tokens.Count)
            {
                token = tokenizer.Tokens[tokenIndex];

                int endTokenIndex = ForwardFindMetaDataExpression(token.Offset);
                FormulaStringRegion region;
                TokenCollection regionTokens;
                string regionText, parentCollapsibleString;
                if (endTokenIndex > -1)
                {
                    // Found collapsible region
                    regionTokens = tokenizer.Tokens.GetRange(tokenIndex, endTokenIndex - tokenIndex + 1);
                    regionText = tokenizer.Tokens.GetRange(tokenIndex, endTokenIndex - tokenIndex + 1).GetText();
                    parentCollapsibleString = GetCollapsedTextForMetaDataExpression(tokenIndex, endTokenIndex);

                    region = new FormulaStringRegion(regionText, parentCollapsibleString, true,
                                                     token.Offset,
                                                     tokenizer.Tokens[endTokenIndex].Offset + tokenizer.Tokens[endTokenIndex].Text.Length - 1,
                                                     regionTokens);


                    tokenIndex = endTokenIndex + 1;
                }
                else
                {
                    TokenCollection tokens;
                    tokens = tokenizer.Tokens.GetRange(tokenIndex, 1);

                    // Simple expanded region
                    region = new FormulaStringRegion(token.Text, token.Offset, token.Offset + token.Text.Length - 1, tokens);

                    tokenIndex++;
                }

                FormulaStringRegion existingRegion;

                // An old region at the same expanded start with the same text and range is
                // unchanged: it is left in Regions and not added to newRegions.
                existingRegion = this.Regions.FindRegionByExpandedOffset(region.ExpandedStartOffset);

                if (existingRegion != null) //Detect start modified region
                {
                    if (((region.ExpandedText == existingRegion.ExpandedText) && (region.ExpandedStartOffset == existingRegion.ExpandedStartOffset) &&(region.ExpandedEndOffset == existingRegion.ExpandedEndOffset)))
                    {
                        continue;
                    }
                    else if(regionIndexToStart == -1)
                    {
                        regionIndexToStart = this.Regions.IndexOf(existingRegion);
                    }
                }

                // A region after the removed text used to start tokensToRemove characters later;
                // token.Offset equals region.ExpandedStartOffset here. For regions "a", "+", "bc"
                // at expanded 0, 1 and 2-3, removing "+" leaves "bc" at 1-2, which matches the old
                // "bc" at 2-3 once 1 is subtracted.
                existingRegion = this.Regions.FindRegionByExpandedOffset(token.Offset + tokensToRemove);

                if (existingRegion != null) // Detect end modified region
                {
                    if ((region.ExpandedText == existingRegion.ExpandedText) && ( (existingRegion.ExpandedStartOffset - tokensToRemove) == region.ExpandedStartOffset) && ((existingRegion.ExpandedEndOffset - tokensToRemove) == region.ExpandedEndOffset) && (region.IsCollapsible == existingRegion.IsCollapsible))
                    {

                        // The unchanged tail begins at this old region, so the run to replace ends
                        // one before it. The scan stops, because later regions need only shifting.
                        // In the "a", "+", "bc" example, both indexes end at 1 and newRegions is
                        // empty.
                        regionIndexToEnd = this.Regions.IndexOf(existingRegion) - 1;
                        break;
                    }
                    else if (regionIndexToStart == -1)
                    {
                        regionIndexToStart = this.Regions.IndexOf(existingRegion);
                    }
                }
                
                newRegions.Add(region);
            }

            // An empty newRegions means the removal took out whole regions and left their
            // neighbours unchanged. The removed regions are found again from the expanded span,
            // and regionIndexToStart is not used here.
            if (newRegions.Count == 0)
            {
                // Deletion of a whole region
                FormulaStringRegion startRegion1;
                FormulaStringRegion endRegion1;
                int startRegion1Index;
                int endRegion1Index;

                startRegion1 = this.Regions.FindRegionByExpandedOffset(startExpandedOffset);
                endRegion1 = this.Regions.FindRegionByExpandedOffset(startExpandedOffset + tokensToRemove - 1);

                startRegion1Index = this.Regions.IndexOf(startRegion1);
                endRegion1Index = this.Regions.IndexOf(endRegion1);

                FormulaStringRegionCollection removedRegions = this.Regions.GetRange(startRegion1Index, endRegion1Index - startRegion1Index + 1);
                for (int i = startRegion1Index; i <= endRegion1Index; i++)
                {
                    this.Regions[i].OnCollapse -= new RegionEventHandler(FormulaString_OnCollapse);
                    this.Regions[i].OnExpand -= new RegionEventHandler(FormulaString_OnExpand); 
                }

                // Regions after the gap move back in both coordinates: by tokensToRemove in
                // expanded offsets and by length in display offsets, so "bc" goes from 2-3 to 1-2.
                this.Regions.RemoveRange(startRegion1Index, endRegion1Index - startRegion1Index + 1);

                for (int i = startRegion1Index; i < Regions.Count; i++)
                {
                    this.Regions[i].AdjustExpandedOffsetBy(-tokensToRemove);
                    this.Regions[i].AdjustOffsetBy(-length);
                }

                // Records a removal at the first removed region's display start, with the length
                // of the removed regions' text.
                newModifications.Add(new FormulaStringModification(startRegion1.StartOffset, removedRegions.GetText().Length));
            }
            else
            {
                // Replaces the old run from regionIndexToStart to regionIndexToEnd. When
                // regionIndexToEnd is regionIndexToStart - 1, the range is empty and the new
                // regions are only inserted.
                FormulaStringRegionCollection removedRegions = this.Regions.GetRange(regionIndexToStart, regionIndexToEnd - regionIndexToStart + 1);
                for (int i = 0; i < removedRegions.Count; i++)
                {
                    removedRegions[i].OnCollapse -= new RegionEventHandler(FormulaString_OnCollapse);
                    removedRegions[i].OnExpand -= new RegionEventHandler(FormulaString_OnExpand); 
                }


                this.Regions.RemoveRange(regionIndexToStart, regionIndexToEnd - regionIndexToStart + 1);

                int startOffset;

                // The new regions are laid out from one past the display end of the region just
                // before the run, or from 0 when the run starts the list.
                if (regionIndexToStart == 0)
                {
                    startOffset = 0;
                }
                else
                {
                    startOffset = this.Regions[regionIndexToStart - 1].EndOffset + 1;
                }

                for (int i = 0; i < newRegions.Count; i++)
                {
                    // Every rebuilt region here is new, so each one gets both handlers before it
                    // enters Regions.
                    newRegions[i].OnCollapse += new RegionEventHandler(FormulaString_OnCollapse);
                    newRegions[i].OnExpand += new RegionEventHandler(FormulaString_OnExpand); 

                    newRegions[i].SetStartOffset(startOffset);
                    startOffset = newRegions[i].EndOffset + 1;
                }

                this.Regions.InsertRange(regionIndexToStart, newRegions);


                // The regions after the inserted run are the unchanged tail, and only their
                // offsets move back, in both coordinates.
                for (int i = regionIndexToStart + newRegions.Count; i < Regions.Count; i++)
                {
                    this.Regions[i].AdjustExpandedOffsetBy(-tokensToRemove);
                    this.Regions[i].AdjustOffsetBy(-length);
                }

                // With nothing removed, only an insertion of the new regions' text is recorded;
                // otherwise a removal of the old run's text length comes first, then that
                // insertion.
                if (removedRegions.Count == 0)
                {
                    newModifications.Add(new FormulaStringModification(newRegions[0].StartOffset, newRegions.GetText()));
                }
                else
                {
                    newModifications.Add(new FormulaStringModification(removedRegions[0].StartOffset, removedRegions.GetText().Length));
                    newModifications.Add(new FormulaStringModification(newRegions[0].StartOffset, newRegions.GetText()));
                }
            }

            toString = null;
            toExpandedString = null;
        }

        /// <summary>
        /// Collapsing shortens the display by the difference between the expanded and collapsed
        /// lengths, so every later region moves left. For example, "[Sales].[Total]" (15)
        /// collapsing to "Total" (5) moves later regions 10 to the left. Only region offsets change
        /// here; this method does not touch the buffer.
        /// </summary>
        private void FormulaString_OnCollapse(object sender, FormulaStringRegion region)
        {
            int regionIndex;

            regionIndex = Regions.IndexOf(region);

            int offsetAdjustment;

            offsetAdjustment = region.CollapsedText.Length - region.ExpandedText.Length;

            for (int i = regionIndex + 1; i < Regions.Count; i++)
            {
                this.Regions[i].AdjustOffsetBy(offsetAdjustment);
            }

            toString = null;
            toExpandedString = null;
        }

        /// <summary>
        /// The mirror of the collapse handler: expanding "Total" back to "[Sales].[Total]" moves
        /// every later region 10 to the right.
        /// </summary>
        private void FormulaString_OnExpand(object sender, FormulaStringRegion region)
        {
            int regionIndex = Regions.IndexOf(region);

            int offsetAdjustment;

            offsetAdjustment = region.ExpandedText.Length - region.CollapsedText.Length;

            for (int i = regionIndex + 1; i < Regions.Count; i++)
            {
                this.Regions[i].AdjustOffsetBy(offsetAdjustment);
            }

            toString = null;
            toExpandedString = null;
        }
        /// <summary>
        /// Converts an offset in collapsed mode to an equivalent offset in full expand mode.
        /// </summary>
        /// <param name="givenOffset">The offset in collapsed mode.</param>  
        /// <returns>The offset within the full expand mode representation.</returns>
        private int ConvertGivenOffsetToOffsetInFullExpandMode(int givenOffset)
        {
            // Stays -1 when the offset falls strictly inside a collapsed region, which has no
            // single expanded equivalent.
            int expandedTokenOffset = -1;

            FormulaStringRegion region = this.Regions.FindRegionByOffset(givenOffset);

            if (region == null)
            {
                // No region holds the offset. An empty string maps to 0; otherwise the result is
                // one past the last region's expanded end, so a last region ending at expanded 14
                // gives 15.
                if (this.Regions.Count == 0) //Formula string is empty
                {
                    expandedTokenOffset = 0;
                }
                else // Formula string is not empty. In this case, an insertion was made at the end of the string
                {
                    expandedTokenOffset = this.Regions[this.Regions.Count - 1].ExpandedEndOffset + 1;
                }
            }
            else
            {
                // The boundaries are checked first, so a one-character region, or the first and
                // last display character of a collapsed region, maps to its expanded start or end.
                if (region.StartOffset == givenOffset)
                {
                    expandedTokenOffset = region.ExpandedStartOffset;
                }
                else if (region.EndOffset == givenOffset)
                {
                    expandedTokenOffset = region.ExpandedEndOffset;
                }
                else if (!region.IsCollapsed)
                {
                    // Inside an expanded region the mapping is linear: a region at display 10 to
                    // 14 and expanded 20 to 24 maps offset 12 to 22.
                    expandedTokenOffset = region.ExpandedStartOffset + (givenOffset - region.StartOffset);
                }
            }

            return expandedTokenOffset;
        }

        /// <summary>
        /// Matches a bracketed identifier that ends at the given expanded offset: the token there
        /// must be ']', preceded by a DelimitedIdentifierToken and '['. It returns the index of
        /// '['; the index &lt; 2 check keeps index - 2 in range.
        /// </summary>
        private int BackFindEnclosedMetaData(int startOffset)
        {
            // Find the token associated with the given offset
            Token token = tokenizer.Tokens.FindTokenAt(startOffset);

            if (token == null)
            {
                return -1;
            }

            // Find the token index of the identifier token
            int index = tokenizer.Tokens.IndexOf(token);

            if (index < 2)
            {
                return -1;
            }

            if (tokenizer.Tokens[index].Key != "CloseBracketToken")
            {
                return -1;
            }

            if (tokenizer.Tokens[index - 1].Key != "DelimitedIdentifierToken") // Found an identifier
            {
                return -1;
            }

            if (tokenizer.Tokens[index - 2].Key != "OpenBracketToken")
            {
                return -1;
            }

            return index - 2;
        }

        /// <summary>
        /// Walks back over consecutive DefaultTokens from the token at the offset and returns the
        /// index of the first one in the run, or -1 if the token there is not a DefaultToken.
        /// </summary>
        private int BackFindIdentifier(int startOffset)
        {
            // Find the token associated with the given offset
            Token token = tokenizer.Tokens.FindTokenAt(startOffset);

            if (token == null)
            {
                return -1;
            }

            if (token.Key != "DefaultToken") // Token is not an identifier
            {
                return -1;
            }

            // Find the token index of the identifier token
            int index = tokenizer.Tokens.IndexOf(token);
            int identifierTokenIndex = index;

            while (index > -1)
            {
                if (tokenizer.Tokens[index].Key != "DefaultToken")
                {
                    break;
                }

                identifierTokenIndex = index;

                index--;
            }

            return identifierTokenIndex;
        }

        /// <summary>
        /// Returns the index of the first token of a dotted chain that ends at the offset. For
        /// tokens '[', 'A', ']', '.', 'b' with the offset on 'b', the identifier gives index 4, the
        /// period at 3 leads to the bracketed element ending at 2, and the result is 0.
        /// </summary>
        private int BackFindMetaDataExpression(int startOffset)
        {
            int index;

            index = BackFindEnclosedMetaData(startOffset);

            if (index == -1)
            {
                index = BackFindIdentifier(startOffset);

                if (index == -1)
                {
                    return -1;
                }
            }

            int metaDataExpressionToken;
            metaDataExpressionToken = index;

            index--;

            // index >= 1 makes sure a token exists before the period; the search stops at the
            // first period not preceded by an element.
            while ((index > -1) && (((Token)tokenizer.Tokens[index]).Key == "PeriodToken") && (index >= 1))
            {
                int newIndex;

                newIndex = BackFindEnclosedMetaData(((Token)tokenizer.Tokens[index - 1]).Offset);

                if (newIndex == -1)
                {
                    newIndex = BackFindIdentifier(((Token)tokenizer.Tokens[index - 1]).Offset);

                    if (newIndex == -1)
                    {
                        break;
                    }
                }

                // The next check looks one token before the element just found, for another
                // period.
                index = newIndex - 1;
                metaDataExpressionToken = newIndex;
            }

            return metaDataExpressionToken;
        }

        /// <summary>
        /// Matches a bracketed identifier that starts at the offset: '[' followed by a
        /// DelimitedIdentifierToken and ']', which needs at least three tokens from that index. It
        /// returns the index of ']'.
        /// </summary>
        private int ForwardFindEnclosedMetaData(int startOffset)
        {
            // Find the token associated with the given offset
            Token token = tokenizer.Tokens.FindTokenAt(startOffset);

            if (token == null)
            {
                return -1;
            }

            // Find the token index of the identifier token
            int index = tokenizer.Tokens.IndexOf(token);

            if (tokenizer.Tokens.Count - index < 3)
            {
                return -1;
            }

            if (tokenizer.Tokens[index].Key != "OpenBracketToken")
            {
                return -1;
            }

            if (tokenizer.Tokens[index + 1].Key != "DelimitedIdentifierToken") // Found an identifier
            {
                return -1;
            }

            if (tokenizer.Tokens[index + 2].Key != "CloseBracketToken")
            {
                return -1;
            }

            return index + 2;
        }

        private int ForwardFindIdentifier(int startOffset)
        {
            // Find the token associated with the given offset
            Token token = tokenizer.Tokens.FindTokenAt(startOffset);

            if (token == null)
            {
                return -1;
            }

            if (token.Key != "DefaultToken") // Token is not an identifier
            {
                return -1;
            }

            // Find the token index of the identifier token
            int index = tokenizer.Tokens.IndexOf(token);
            // The initial 0 is always overwritten, because the first token checked is the
            // DefaultToken found above.
            int identifierTokenIndex = 0;

            while (index < tokenizer.Tokens.Count)
            {
                if (tokenizer.Tokens[index].Key != "DefaultToken")
                {
                    break;
                }

                identifierTokenIndex = index;

                index++;
            }

            return identifierTokenIndex;
        }

        /// <summary>
        /// Returns the index of the last token of a dotted chain that starts at the offset; for
        /// '[', 'A', ']', '.', 'b' at offset 0 it returns 4. A lone identifier returns its own
        /// index, so a single DefaultToken still forms a collapsible region whose collapsed text is
        /// itself.
        /// </summary>
        private int ForwardFindMetaDataExpression(int startOffset)
        {
            int index;

            index = ForwardFindEnclosedMetaData(startOffset);

            if (index == -1)
            {
                index = ForwardFindIdentifier(startOffset);

                if (index == -1)
                {
                    return -1;
                }
            }

            int metaDataExpressionToken;
            metaDataExpressionToken = index;

            index++;

            // index <= Count - 2 makes sure a token exists after the period, so that index + 1
            // stays in range.
            while ((index < tokenizer.Tokens.Count) && (((Token)tokenizer.Tokens[index]).Key == "PeriodToken") && (index <= tokenizer.Tokens.Count - 2))
            {
                int newIndex;

                newIndex = ForwardFindEnclosedMetaData(((Token)tokenizer.Tokens[index + 1]).Offset);

                if (newIndex == -1)
                {
                    newIndex = ForwardFindIdentifier(((Token)tokenizer.Tokens[index + 1]).Offset);

                    if (newIndex == -1)
                    {
                        break;
                    }
                }

                index = newIndex + 1;
                metaDataExpressionToken = newIndex;
            }

            return metaDataExpressionToken;
        }

        /// <summary>
        /// Walks back from the last token, skips brackets and stops at the first period, so the
        /// result is the last segment of the chain without brackets: "[Sales].[Total]" gives
        /// "Total", "a.b" gives "b", and a chain with no period gives all of its text except
        /// brackets.
        /// </summary>
        private string GetCollapsedTextForMetaDataExpression(int tokenStartIndex, int tokenEndIndex)
        {
            StringBuilder sb;


            sb = new StringBuilder();
            for (int i = tokenEndIndex; i >= tokenStartIndex; i--)
            {
                Token token;

                token = (Token)tokenizer.Tokens[i];

                if (token.Key == "OpenBracketToken" || token.Key == "CloseBracketToken")
                {
                    continue;
                }

                if (token.Key == "PeriodToken")
                {
                    break;
                }

                sb.Insert(0, token.Text);
            }

            return sb.ToString();
        }

        private int FindClosingDelimiter(int tokenIndex)
        {
            string closeDelimiter = null;
            if (((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenParenthesisToken")
            {
                closeDelimiter = "CloseParenthesisToken";
            }
            else if (((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenBracketToken")
            {
                closeDelimiter = "CloseBracketToken";
            }
            else if (((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenBraceToken")
            {
                closeDelimiter = "CloseBraceToken";
            }
            else
            {
                return tokenIndex; // Untokenized token are already delimited and should be used as is
            }

            int closingToken;
            closingToken = -1;
            while (tokenIndex > -1 && tokenIndex < tokenizer.Tokens.Count - 1 && ((Token)tokenizer.Tokens[tokenIndex]).Key != closeDelimiter)
            {
                if (((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenParenthesisToken" || ((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenBracketToken" || ((Token)tokenizer.Tokens[tokenIndex]).Key == "OpenBraceToken")
                {
                    tokenIndex = FindClosingDelimiter(tokenIndex + 1);

                    if (tokenIndex == -1)
                    {
                        return -1; // No closing delimiter found.
                    }
                }

                tokenIndex++;
            }

            if (((Token)tokenizer.Tokens[tokenIndex - 1]).Key == closeDelimiter)
            {
                closingToken = tokenIndex - 1;
            }

            return closingToken;
        }

        /// <summary>
        /// Removes the character at the given offset from this formula string.
        /// </summary>
        /// <param name="offset">The offset of the character to remove.</param>                
        public void Remove(int offset)
        {
            Remove(offset, 1);
        }

        /// <summary>
        /// Replaces the given number of characters at the given offset with the given string in this formula string.
        /// </summary>
        /// <param name="offset">The offset to start removing characters at.</param>  
        /// <param name="removeCount">The number of characters to remove.</param>  
        /// <param name="stringToInsert">The string to insert.</param>
        public void Replace(int offset, int removeCount, string stringToInsert)
        {
            // The removal runs first, so Insert converts the offset against the regions left after
            // the removal; because Remove throws when offset is not below Value.Length, Replace
            // cannot be used to append at the end.
            Remove(offset, removeCount);
            Insert(offset, stringToInsert);
        }


        /// <summary>
        /// Locates the offset of the opening delimiter of an expression given the offset of its closing
        /// delimiter in this formula string.
        /// </summary>
        /// <param name="closingDelimiterOffset">The offset of the closing delimiter.</param>
        public int FindOpeningDelimiterOffset(int closingDelimiterOffset)
        {
            Token token;

            // The display offset is converted to an expanded offset. Only braces and parentheses
            // are matched; a bracket or any other token returns -1.
            token = tokenizer.Tokens.FindTokenAt(ConvertGivenOffsetToOffsetInFullExpandMode(closingDelimiterOffset));

            if (token == null)
            {
                return -1;
            }

            if ((token.Key == "CloseBraceToken") || (token.Key == "CloseParenthesisToken"))
            {
                string closingTokenKey;
                closingTokenKey = token.Key;

                string openingTokenKey;
                openingTokenKey = null;

                if (token.Key == "CloseBraceToken")
                {
                    openingTokenKey = "OpenBraceToken";
                }
                else if (token.Key == "CloseParenthesisToken")
                {
                    openingTokenKey = "OpenParenthesisToken";
                }

                int closingTokenIndex;
                closingTokenIndex = tokenizer.Tokens.IndexOf(token);
                int closeParenthesisCount;
                closeParenthesisCount = 0;
                // Only closers of the same kind are counted as nesting. For "(a(b))" with the
                // closer at 5, ')' at 4 raises the count to 1, '(' at 2 lowers it to 0, and '(' at
                // 0 is the match.
                for (int i = closingTokenIndex - 1; i > -1; i--)
                {
                    if (((Token)tokenizer.Tokens[i]).Key == closingTokenKey)
                    {
                        closeParenthesisCount = closeParenthesisCount + 1;
                    }
                    else if (((Token)tokenizer.Tokens[i]).Key == openingTokenKey)
                    {
                        if (closeParenthesisCount == 0)
                        {
                            FormulaStringRegion openingParenthesisRegion;

                            // The match is reported as the display start of the region that holds
                            // the opener, not as an expanded offset.
                            openingParenthesisRegion = this.Regions.FindRegionByExpandedOffset(((Token)tokenizer.Tokens[i]).Offset);

                            return openingParenthesisRegion.StartOffset;
                        }

                        closeParenthesisCount = closeParenthesisCount - 1;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Locates the offset of the closing delimiter of an expression given the offset of its opening
        /// delimiter in this formula string.
        /// </summary>
        /// <param name="openingDelimiterOffset">The offset of the opening delimiter.</param>
        public int FindClosingDelimiterOffset(int openingDelimiterOffset)
        {
            Token token;

            // The mirror of FindOpeningDelimiterOffset: a display offset is converted, and only an
            // opening brace or parenthesis is followed forward.
            token = tokenizer.Tokens.FindTokenAt(ConvertGivenOffsetToOffsetInFullExpandMode(openingDelimiterOffset));
            if (token == null)
            {
                return -1;
            }
            if ((token.Key == "OpenBraceToken") || (token.Key == "OpenParenthesisToken"))
            {
                string openingTokenKey;

                openingTokenKey = token.Key;

                string closingTokenKey;
                closingTokenKey = null;

                if (token.Key == "OpenBraceToken")
                {
                    closingTokenKey = "CloseBraceToken";
                }
                else if (token.Key == "OpenParenthesisToken")
                {
                    closingTokenKey = "CloseParenthesisToken";
                }

                int openingTokenIndex;
                openingTokenIndex = tokenizer.Tokens.IndexOf(token);
                int openParenthesisCount;
                openParenthesisCount = 0;
                // For "(a(b))" from 0, '(' at 2 raises the count to 1, ')' at 4 lowers it to 0,
                // and ')' at 5 is the match, reported by its region's display start.
                for (int i = openingTokenIndex + 1; i < tokenizer.Tokens.Count; i++)
                {
                    if (((Token)tokenizer.Tokens[i]).Key == openingTokenKey)
                    {
                        openParenthesisCount = openParenthesisCount + 1;
                    }
                    else if (((Token)tokenizer.Tokens[i]).Key == closingTokenKey)
                    {
                        if (openParenthesisCount == 0)
                        {
                            FormulaStringRegion closingParenthesisRegion = this.Regions.FindRegionByExpandedOffset(((Token)tokenizer.Tokens[i]).Offset);

                            return closingParenthesisRegion.StartOffset;
                        }

                        openParenthesisCount = openParenthesisCount - 1;
                    }
                }
            }

            return -1;
        }


        /// <summary>
        /// Locates the ending offset of the [UAL] element at the given offset in this
        /// formula string.
        /// </summary>
        /// <param name="offset">The offset to search for the [UAL] element at.</param>
        /// <returns>The ending offset of the given [UAL] element; -1 if none is found.</returns>
        public int FindUALElementEndOffset(int offset)
        {
            int tokenEndIndex;

            // The offset is used directly as a token offset, with no conversion from display
            // offsets. For '[A].b' at offset 0, the chain ends at token 'b', at offset 4, so the
            // result is 4.
            tokenEndIndex = ForwardFindMetaDataExpression(offset);

            if (tokenEndIndex == -1)
            {
                // Can't find a measured value expression
                if (BackFindMetaDataExpression(offset) > -1)
                {
                    // Offset is within an identifier
                    return offset;
                }
                return -1;
            }

            Token endToken;
            endToken = (Token)tokenizer.Tokens[tokenEndIndex];

            return endToken.Offset + endToken.Text.Length - 1;
        }

        /// <summary>
        /// Locates the starting offset of the [UAL] element at the given offset in this
        /// formula string.
        /// </summary>
        /// <param name="offset">The offset to search for the [UAL] element at.</param>
        /// <returns>The starting offset of the given [UAL] element; -1 if none is found.</returns>
        public int FindUALElementStartOffset(int offset)
        {
            int tokenStartIndex;

            // Searches backwards for the start of a chain that ends at the offset: offset 4 in
            // '[A].b' gives 0. When nothing ends there but an element starts there, the offset
            // itself is the start.
            tokenStartIndex = BackFindMetaDataExpression(offset);

            if (tokenStartIndex == -1)
            {
                // Can't find a measured value expression
                if (ForwardFindMetaDataExpression(offset) > -1)
                {
                    // Offset is within an identifier
                    return offset;
                }
                return -1;
            }

            Token startToken;
            startToken = (Token)tokenizer.Tokens[tokenStartIndex];

            return startToken.Offset;
        }

        /// <summary>
        /// Both the start search and the end search must succeed, otherwise the result is null. For
        /// offset 0 in '[A].b', the start is 0 (only the forward search finds '['), the end is 4,
        /// and the collapsed text is "b".
        /// </summary>
        public string FindUALElementCollapsedText(int offset)
        {
            int tokenStartOffset;

            tokenStartOffset = FindUALElementStartOffset(offset);

            if (tokenStartOffset == -1)
            {
                return null;
            }

            int tokenEndOffset;
            tokenEndOffset = FindUALElementEndOffset(offset);

            if (tokenEndOffset == -1)
            {
                return null;
            }

            Token startToken, endToken;
            startToken = tokenizer.Tokens.FindTokenAt(tokenStartOffset);
            endToken = tokenizer.Tokens.FindTokenAt(tokenEndOffset);

            int startTokenIndex, endTokenIndex;
            startTokenIndex = tokenizer.Tokens.IndexOf(startToken);
            endTokenIndex = tokenizer.Tokens.IndexOf(endToken);

            return GetCollapsedTextForMetaDataExpression(startTokenIndex, endTokenIndex);
        }

        /// <summary>
        /// Locates information about the function that contains the given offset.
        /// </summary>
        /// <param name="offset">The offset to lookup function information about.</param>
        /// <returns>Always null.</returns>
        public FormulaStringFunctionInfo GetFunctionInfoAtOffset(int offset)
        {
            return null;
        }

        /// <summary>
        /// Clears this formula string of its contents.
        /// </summary>
        public void Clear()
        {
            // The guard is needed because Remove throws when offset is not below Value.Length,
            // which an empty string always fails.
            if (Value.Length > 0)
            {
                Remove(0, Value.Length);
            }
        }

        /// <summary>
        /// Converts this formula string to a string.
        /// </summary>
        /// <returns>This formula string as a string.</returns>
        public override string ToString()
        {
            // Returns the display text, with collapsed regions in their display form, not
            // ExpandedValue.
            return Value;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the underlying string represented by this formula string.
        /// </summary>
        public string Value
        {
            get
            {
                // Builds a new string from the buffer on every call.
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Gets the expanded value of this formula string
        /// </summary>
        public string ExpandedValue
        {
            // The buffer holds collapsed regions in their display form, so each one is replaced
            // by its expanded text.
            get
            {
                // Works from the last region back to the first, so replacing a later collapsed
                // span never moves the display offsets of the earlier regions still to be
                // processed; a collapsed "Total" at 0 to 4 becomes the 15 characters
                // "[Sales].[Total]".
                StringBuilder expanded = new StringBuilder(stringBuilder.ToString());
                for (int i = Regions.Count - 1; i >= 0; i--)
                {
                    if (Regions[i].IsCollapsed)
                    {
                        expanded.Remove(Regions[i].StartOffset, Regions[i].EndOffset - Regions[i].StartOffset + 1);
                        expanded.Insert(Regions[i].StartOffset, Regions[i].ExpandedText);
                    }
                }
                return expanded.ToString();
            }
        }

        /// <summary>
        /// Returns the live collection itself, so changes a caller makes to it bypass the offset
        /// bookkeeping that Insert and Remove keep.
        /// </summary>
        public FormulaStringRegionCollection Regions
        {
            get
            {
                return regions;
            }
        }
        #endregion

        /// <summary>
        /// Gets the tokens of this FormulaString
        /// </summary>
        public TokenCollection Tokens
        {
            get
            {
                // Offsets of these tokens are expanded offsets, not display offsets.
                return tokenizer.Tokens;
            }
        }

        internal CalcTokenizer Tokenizer
        {
            get
            {
                return tokenizer;
            }
        }
    }
}
