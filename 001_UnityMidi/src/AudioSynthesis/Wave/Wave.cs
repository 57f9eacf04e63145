// The wave namespace that IndependentMidiPlayer names; nothing of it is used.
namespace AudioSynthesis.Wave {
}
