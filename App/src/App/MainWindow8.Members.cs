using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Start-up and shutdown.

        /// <summary>The Loaded handler: runs the start-up body once the markup is live.</summary>
        private void OnRunAsyncClick(object sender, RoutedEventArgs e)
        {
            Loaded -= OnRunAsyncClick;
            InitializeAsync();
        }

        /// <summary>Creates the render surfaces that the markup cannot hold.</summary>
        private void EnsureChildControls()
        {
            if (CanvasGrid != null && RenderCanvas == null)
            {
                var canvas = new TrackCanvas();
                CanvasGrid.Children.Insert(0, canvas);
                RenderCanvas = canvas;
            }
            if (chartGrid != null && overlay == null)
            {
                overlay = new Overlay { IsHitTestVisible = false };
                chartGrid.Children.Add(overlay);
                if (px.hrx() && mainGrid != null && verticalScroller != null)
                {
                    overlay.Scene = new SceneHost();
                    Vector3Data background = GetRenderer().Settings;
                    overlay.Background = new Vortice.Mathematics.Color4(background.Red, background.Green, background.Blue, 1f);
                    Grid.SetRow(overlay.Scene, Grid.GetRow(verticalScroller));
                    Grid.SetColumn(overlay.Scene, 1);
                    mainGrid.Children.Add(overlay.Scene);
                }
            }
            if (MainGrid != null && backdrop == null)
            {
                // The keyboard lies beneath the keyboard column's input canvas.
                backdrop = new Theme();
                MainGrid.Children.Insert(0, backdrop);
            }
        }

        private void OnIdle()
        {
            UpdateWindowTitle();
            RefreshModeChecks();
            RefreshZoomChecks();
        }

        private void OnWindowClosing(object? sender, CancelEventArgs e)
        {
            if (!ConfirmDiscardChanges())
            {
                e.Cancel = true;
                return;
            }
            isClosing = true;
            FlushAutoSave();
        }

        private void OnWindowClosed(object? sender, EventArgs e)
        {
            playbackTimer.Stop();
            playbackTimer2.Stop();
            hoverTimer.Stop();
            repaintTimer.Stop();
            autoSaveTimer.Stop();
            StopWorker();
            RestoreLatencyMode();
            DisposeResources();
            logger.Dispose();
        }

        /// <summary>A document handed to the window before it loaded (MainWindow2.OpenInNoteEditor).</summary>
        internal string? PendingFile { get; set; }

        /// <summary>Opens the document handed to the window, once its start-up is done.</summary>
        private void LoadPendingFile()
        {
            if (!string.IsNullOrEmpty(PendingFile))
            {
                TryLoadFile(PendingFile, true);
                PendingFile = null;
            }
        }

        private void SetRenderMode(bool announce)
        {
            isCursorVisible = px.hrx();
            if (announce)
            {
                AppendLog(isCursorVisible ? "D3D11" : "WPF");
            }
        }

        /// <summary>True when the Direct3D surfaces draw the piano roll.</summary>
        private bool IsNewLayout() => isCursorVisible && overlay != null;

        // Autosave of the window's session (the 350 ms channel).

        private void ScheduleAutoSave()
        {
            if (!autoSaveEnabled || suppressEvents)
            {
                return;
            }
            autoSavePending = true;
            autoSaveTimer.Stop();
            autoSaveTimer.Start();
        }

        private void FlushAutoSave()
        {
            autoSaveTimer.Stop();
            if (!autoSavePending)
            {
                return;
            }
            autoSavePending = false;
            CaptureSession();
            try
            {
                catalog.Save(session);
            }
            catch (Exception ex)
            {
                AppendLog("Error: " + ex.Message);
            }
        }

        private void CaptureSession()
        {
            session.ShowPianoRoll = ShowPianoRollItem?.IsChecked ?? true;
            session.ShowControls = ShowControlsItem?.IsChecked ?? true;
            session.ShowStatus = ShowStatusItem?.IsChecked ?? true;
            session.FullKeyboard = afrg;
            session.RollMode = isAutoScroll;
            session.Loop = loopEnabled;
            session.Follow = modeToggle?.IsChecked == true;
            session.DisplayMode = loader;
            session.NoteShift = GainDb;
            session.MetronomeMode = chartMode;
            session.MetronomeTempo = maxFrames;
            session.MetronomeVolume = minFrames;
            session.Opacity = overlayOpacity;
            session.Compact = !isSnapshotEnabled;
        }

        /// <summary>Applies the saved window session; the controls pick it up when InitializeAsync refreshes them.</summary>
        private void ApplySettings(Session value)
        {
            if (ShowPianoRollItem != null) ShowPianoRollItem.IsChecked = value.ShowPianoRoll;
            if (ShowControlsItem != null) ShowControlsItem.IsChecked = value.ShowControls;
            if (ShowStatusItem != null) ShowStatusItem.IsChecked = value.ShowStatus;
            if (FlagOneItem != null) FlagOneItem.IsChecked = value.FullKeyboard;
            if (FlagTwoItem != null) FlagTwoItem.IsChecked = value.RollMode;
            if (modeToggle != null) modeToggle.IsChecked = value.Follow;
            afrg = value.FullKeyboard;
            isAutoScroll = value.RollMode;
            loopEnabled = value.Loop;
            loader = value.DisplayMode;
            GainDb = Math.Clamp(value.NoteShift, -40d, 80d);
            chartMode = value.MetronomeMode;
            maxFrames = Math.Clamp(value.MetronomeTempo, 1, 999);
            minFrames = Math.Clamp(value.MetronomeVolume, 0, 300);
            overlayOpacity = Math.Clamp(value.Opacity, 0d, 1d);
            isSnapshotEnabled = !value.Compact;
        }

        // Redraw and viewport.

        /// <summary>Redraws the track list and the piano roll; full also rebuilds the score.</summary>
        private void RequestRender(bool full, int index)
        {
            if (!IsInitialized)
            {
                return;
            }
            if (full)
            {
                BuildScore();
            }
            RenderTrackView();
            hasPendingRender = false;
            if (afll is { } selection)
            {
                RenderVisibleWindow(selection);
                RenderCurrentFrame(selection);
                RenderRoll(selection);
            }
            RefreshStatus(index >= 0 ? string.Empty : lastMessage);
        }

        /// <summary>Builds the roll's bar lists for the visible ticks and hands them to the overlay, beneath its own items: the ruler and measure lines span the view, the notes' bars scroll with it.</summary>
        private void RenderRoll(Selection selection)
        {
            double width = Math.Max(1, GetViewportWidth());
            double height = chartGrid?.ActualHeight ?? 0d;
            double scale = selection.ajwh();
            double left = horizontalOffset / Math.Max(1e-07, scale);
            double right = left + width / Math.Max(1e-07, scale);
            RenderOverlay(selection.dkx(), anchorKeyframe, selection.ajwe(), selection.dky(), selection.ajwf(), scale, left, right, height, 0d);
            RenderBlocks(selection.dkx(), left, right, width, scale);
            RenderMarkers(selection.dkx(), selection.dky(), selection.ajwf(), scale, width, left, horizontalOffset);
            // The ruler and the measure overlays take the visible range in seconds.
            RenderRuler(scale, Interpolation.pxs(left), Interpolation.pxs(right), width, height);
            RenderMeasureOverlays(scale, Interpolation.pxs(left), Interpolation.pxs(right), height);
            overlayBars.Clear();
            overlayBars.AddRange(pendingBars);
            overlayBars.AddRange(cachedBars);
            overlayBars.AddRange(afto);
            overlay?.ajbb(verticalOffset);
            overlay?.SetRoll(aftl.Concat(notes.Select(note => note.Line)).ToArray(), overlayBars.ToArray(), selection.ajwf());
        }

        private void UpdateViewport(double? horizontal, double? vertical, double? time, bool force)
        {
            if (horizontal.HasValue)
            {
                horizontalOffset = Math.Max(0d, horizontal.Value);
            }
            if (vertical.HasValue)
            {
                verticalOffset = Math.Max(0d, vertical.Value);
            }
            if (force)
            {
                baseTime = Math.Max(0d, time ?? baseTime);
            }
            NotifyViewChanged(afoi, maxCandles, afol, afon);
            RequestRender(false, -1);
        }

        /// <summary>
        /// Turns the tracks' captions into the score the player and the renderers read: one note-on
        /// view per note of every track, positioned through the tempo map (in fixed-rate ticks).
        /// </summary>
        private void BuildScore()
        {
            List<LayoutSettings3> steps = helperFactory?.Steps ?? new List<LayoutSettings3>();
            var views = ImmutableArray.CreateBuilder<ViewOptions2>();
            var rollNotes = ImmutableArray.CreateBuilder<Profile2>();
            TimeScale frames = GetFrameIndexTable();
            for (int i = 0; i < steps.Count; i++)
            {
                LayoutSettings3 step = steps[i];
                if (!Projections.TryParse(step.Caption ?? string.Empty, 0, i, GetDefaultOffset(step), 5, false, 0, 127, out Batch batch, out _, out _))
                {
                    continue;
                }
                foreach (Batch.Note note in batch.Notes)
                {
                    // The note's seconds through the tempo map. The score counts them in fixed-rate ticks,
                    // as the playhead does; the roll's note in seconds: only the selected track's caption
                    // stands in an input box (line 0), so only its notes can be edited; the others get line -1.
                    double start = frames.qjo(note.Start);
                    double length = frames.qjo(note.Start + note.Length) - start;
                    views.Add(ViewOptions2.ForNote(MidiMessageKind.NoteOn, Interpolation.pxt(start), Interpolation.pxp(length), note, step));
                    rollNotes.Add(new Profile2(i == selectedIndex ? 0 : -1, note.Pitch, note.Caret, start, length, i, note.Velocity, string.Empty, 0, string.Empty, false));
                }
            }
            var ordered = views.OrderBy(view => view.GetTime()).ToImmutableArray();
            ulong mask = 1469598103934665603UL;
            foreach (ViewOptions2 view in ordered)
            {
                mask = (mask ^ (ulong)view.GetHashCode()) * 1099511628211UL;
            }
            CurrentScore = new IndexedBatch(steps.Count, mask, ordered);
            afob = ordered.Length == 0 ? 0d : ordered.Max(view => view.GetTime() + view.GetDuration());
            // The zoom slider sets the scale, in pixels a tick.
            afok = GeometryHelper.pij(zoomSlider?.Value ?? 1d);
            afll = new Selection(rollNotes.ToImmutable(), GeometryHelper.TopRow + 1, GeometryHelper.pik(GetFontSize()), afob, afok, 0);
            afol = afll.Value.ajwf();
            // The roll's extents in pixels (the song, its rows) bound the scroll offsets and bars.
            afoo = GetScrollLimit() * afok;
            afop = afll.Value.dky() * afll.Value.ajwf();
            if (horizontalScrollBar != null && verticalScrollBar != null)
            {
                isSyncingHorizontal = afse = true;
                horizontalScrollBar.ViewportSize = GetViewportWidth();
                horizontalScrollBar.Maximum = Math.Max(0d, afoo - GetViewportWidth());
                verticalScrollBar.ViewportSize = GetViewportHeight();
                verticalScrollBar.Maximum = Math.Max(0d, afop - GetViewportHeight());
                isSyncingHorizontal = afse = false;
            }
            if (hasScaleBaseline)
            {
                // A zoom keeps the time that was at the view's centre there.
                hasScaleBaseline = false;
                SetHorizontalOffset(Interpolation.pxt(afsh) * afok - overlayScale, false);
            }
            NotifyViewChanged(afoi, maxCandles, afol, afon);
            SyncPlaybackState(CurrentScore.Value);
        }

        // Transport.

        private void OnPlayClick(object sender, RoutedEventArgs e)
        {
            if (isPlaying)
            {
                return;
            }
            BuildScore();
            if (!logger.IsReady())
            {
                UpdateStatusMessage();
            }
            currentPosition = baseTime;
            basePosition = baseTime;
            afnt = baseZoom;
            isPlaying = true;
            frameWatch.Restart();
            lastResizeTime = DateTime.UtcNow;
            EnableLowLatencyGc();
            RestartMetronome();
            PlayFrom(baseTime, true);
            StartWorker();
            playbackTimer.Start();
            SubscribeRendering();
            AppendLog(Localize("Playing."));
        }

        private void OnPauseClick(object sender, RoutedEventArgs e)
        {
            if (!isPlaying)
            {
                return;
            }
            isPlaying = false;
            playbackTimer.Stop();
            UnsubscribeRendering();
            frameWatch.Stop();
            StopWorker();
            RestoreLatencyMode();
            logger.StopAllVoices();
            ResetIfStopped();
            RequestRender(false, -1);
        }

        private void OnStopClick(object sender, RoutedEventArgs e)
        {
            OnPauseClick(sender, e);
            SetDisplayPosition(Math.Max(0d, currentPosition), true);
            SnapHorizontalOffset();
            RequestRender(false, -1);
        }

        private void OnResetClick(object sender, RoutedEventArgs e)
        {
            OnPauseClick(sender, e);
            currentPosition = 0d;
            SetDisplayPosition(0d, true);
            SnapHorizontalOffset();
            RequestRender(false, -1);
        }

        // Time signatures and text markers from the Edit menu: the current time signature, and the
        // last marker at or before the playhead.

        private void OnPromptTimeSignatureClick(object sender, RoutedEventArgs e) => PromptAddTimeSignature(GetClampedPosition());

        private void OnEditTimeSignatureClick(object sender, RoutedEventArgs e) => EditTimeSignatureAt(dragOffset);

        /// <summary>Inserts or deletes one beat of time at the playhead, in every caption, time signature and marker.</summary>
        private void OnInsertBeatClick(object sender, RoutedEventArgs e) => ShiftBeat(true);

        private void OnDeleteBeatClick(object sender, RoutedEventArgs e) => ShiftBeat(false);

        /// <summary>The beat at the playhead in fixed-rate ticks (the timeline lists' unit); the captions' shift converts through the tempo map.</summary>
        private void ShiftBeat(bool insert)
        {
            TimeScale frames = GetFrameIndexTable();
            ProjectionCaches.Tempo = frames;
            double start = Interpolation.pxs(baseTime);
            ApplyTimeShift(baseTime, Interpolation.pxp(frames.qjn(start, Interpolation.TicksPerBeat)), insert, Localize("beat"));
        }

        private void OnAddMarkerClick(object sender, RoutedEventArgs e) => AddEntry(GetClampedPosition());

        private void OnEditMarkerClick(object sender, RoutedEventArgs e) => EditEntry(GetMarkers().FindLastIndex(marker => marker.Id <= baseTime));

        private void OnDeleteMarkerClick(object sender, RoutedEventArgs e) => DeleteEntry(GetMarkers().FindLastIndex(marker => marker.Id <= baseTime));

        // Caption clean-up from the Edit menu, each one undo step: every track's caption converted
        // or rewritten in its parsed form, or the selected track's caption compacted.

        private void OnConvertCaptionsClick(object sender, RoutedEventArgs e)
        {
            CommitCurrentState();
            ReconvertTrackNames();
            LoadSelectedEntry();
        }

        private void OnCorrectCaptionsClick(object sender, RoutedEventArgs e)
        {
            CommitCurrentState();
            ApplyNameCorrections();
            LoadSelectedEntry();
        }

        private void OnCompactCaptionClick(object sender, RoutedEventArgs e)
        {
            int index = ClampSelectedIndex(-1);
            if (index < 0)
            {
                return;
            }
            CommitCurrentState();
            helperFactory.Steps[index].Caption = CompactPhrase(helperFactory.Steps[index].Caption);
            LoadSelectedEntry();
            RequestRender(true, -1);
        }

        /// <summary>Steps one beat back.</summary>
        private void OnStepBackClick(object sender, RoutedEventArgs e) => StepBeats(-1);

        /// <summary>Steps one beat forward.</summary>
        private void OnStepForwardClick(object sender, RoutedEventArgs e) => StepBeats(1);

        /// <summary>Seeks by whole beats of the tempo map from the playhead.</summary>
        private void StepBeats(int beats)
        {
            TimeScale frames = GetFrameIndexTable();
            SeekToTime(frames.qjo(Math.Max(0d, frames.qjp(baseTime) + beats * Interpolation.TicksPerBeat)), true, true);
        }

        private void SubscribeRendering()
        {
            CompositionTarget.Rendering -= OnCompositionRendering;
            CompositionTarget.Rendering += OnCompositionRendering;
        }

        private void UnsubscribeRendering()
        {
            CompositionTarget.Rendering -= OnCompositionRendering;
        }

        private void OnCompositionRendering(object? sender, EventArgs e)
        {
            RenderPendingState();
        }

        /// <summary>Stops everything that sounds and rewinds, before another document is loaded.</summary>
        private void ResetPlayback()
        {
            OnPauseClick(this, new RoutedEventArgs());
            StopWorker();
            ResetScheduler();
            CurrentScore = null;
            currentPosition = 0d;
        }

        // Document commands.

        private void OnNewClick(object sender, RoutedEventArgs e)
        {
            if (!ConfirmDiscardChanges())
            {
                return;
            }
            ResetPlayback();
            helperFactory = DocumentFactory.Create();
            sourceKey = string.Empty;
            selectedIndex = 0;
            undoStack.Clear();
            redoStack.Clear();
            LoadDocument();
            ResetViewState();
            isDirty = false;
            UpdateWindowTitle();
            RefreshTrackList(true, -1);
        }

        /// <summary>Duplicates the selected track below it.</summary>
        private void OnAddStepClick(object sender, RoutedEventArgs e)
        {
            if (selectedIndex < 0 || selectedIndex >= helperFactory.Steps.Count)
            {
                return;
            }
            CommitCurrentState();
            LayoutSettings3 copy = CloneEntry(helperFactory.Steps[selectedIndex]);
            copy.Title = MakeUniqueTrackName(copy.Title, -1);
            helperFactory.Steps.Insert(selectedIndex + 1, copy);
            selectedIndex++;
            OpenNamed(LocalizeFormat("Added {0}.", new object[] { copy.Title }), true);
        }

        /// <summary>Removes the selected track; the last track stays.</summary>
        private void OnRemoveStepClick(object sender, RoutedEventArgs e)
        {
            if (helperFactory.Steps.Count <= 1 || selectedIndex < 0 || selectedIndex >= helperFactory.Steps.Count)
            {
                return;
            }
            CommitCurrentState();
            string title = helperFactory.Steps[selectedIndex].Title;
            helperFactory.Steps.RemoveAt(selectedIndex);
            selectedIndex = Math.Clamp(selectedIndex, 0, helperFactory.Steps.Count - 1);
            OpenNamed(LocalizeFormat("Removed {0}.", new object[] { title }), true);
        }

        private void OnMoveStepUpClick(object sender, RoutedEventArgs e) => MoveEntry(selectedIndex, selectedIndex - 1);

        private void OnMoveStepDownClick(object sender, RoutedEventArgs e) => MoveEntry(selectedIndex, selectedIndex + 1);

        /// <summary>Redraws the track list after the document changed; full also resets the render caches.</summary>
        private void RefreshTrackList(bool full, int index)
        {
            if (full)
            {
                ResetRenderState(index);
            }
            RefreshAll();
            RequestRender(full, index);
        }

        /// <summary>The two render dialogs: the format first, then where each timeline goes. Nothing in the tree renders what they choose.</summary>
        private void BuildDialog()
        {
            SaveFields();
            if (!ShowOptionsDialog(Localize("Render"), out _))
            {
                return;
            }
            if (!ShowTableDialog(out GroupKey destinations))
            {
                return;
            }
            AppendLog(LocalizeFormat("Render options chosen for {0} timeline(s); no renderer takes them.", new object[] { destinations.Values.Count }));
        }

        /// <summary>The undo snapshot: a deep copy of the document and the edit position.</summary>
        private EditState CaptureState()
        {
            return new EditState(CloneDocument(helperFactory), sourceKey, fromIndex, aflk, errorCode, baseTime, isPlaying, selectedIndex, watchedSymbols.ToArray(), afng);
        }

        /// <summary>Saves the window session beside the other data of the program.</summary>
        private sealed class Catalog2
        {
            private static string PathName => System.IO.Path.Combine(StoragePaths.GetDataDirectory(), "editor-session.json");

            public Session Load()
            {
                try
                {
                    return File.Exists(PathName) ? JsonSerializer.Deserialize<Session>(File.ReadAllText(PathName)) ?? new Session() : new Session();
                }
                catch (Exception)
                {
                    return new Session();
                }
            }

            public void Save(Session value)
            {
                Directory.CreateDirectory(StoragePaths.GetDataDirectory());
                File.WriteAllText(PathName, JsonSerializer.Serialize(value));
            }
        }

        /// <summary>The window's state kept between runs.</summary>
        private sealed class Session
        {
            public bool ShowPianoRoll { get; set; } = true;
            public bool ShowControls { get; set; } = true;
            public bool ShowStatus { get; set; } = true;
            public bool FullKeyboard { get; set; }
            public bool RollMode { get; set; } = true;
            public bool Loop { get; set; }
            public bool Follow { get; set; }
            public Loader DisplayMode { get; set; } = Loader.qadc95605a1b3;
            public double NoteShift { get; set; }
            public ChartMode MetronomeMode { get; set; } = ChartMode.Off;
            public int MetronomeTempo { get; set; } = 120;
            public int MetronomeVolume { get; set; } = 100;
            public double Opacity { get; set; } = 1d;
            public bool Compact { get; set; }
        }

        /// <summary>Whether the Direct3D renderer can run here.</summary>
        private static class px
        {
            public static bool hrx() => OperatingSystem.IsWindows();
        }
    }
}
