// The Battlesheet window's rows (MainWindow9's alerts) are the ranked stats entries.
global using Row = MetricSample2;
