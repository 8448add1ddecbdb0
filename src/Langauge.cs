// Saved as an int under the "Language" PlayerPrefs key.
public enum Langauge { Arabic = 0, English = 1 }
