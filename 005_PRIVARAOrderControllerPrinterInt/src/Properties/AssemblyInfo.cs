// The suite's tests reach the print engine's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("OrderController.Tests")]
