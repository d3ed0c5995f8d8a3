/*
 * Prism event-aggregator event whose subscribers receive an ErrorModel payload when an error is
 * published.
 */
using AlviRel.Models;
using Prism.Events;

namespace AlviRel.Events
{
    public class ErrorDetected : PubSubEvent<ErrorModel> { }
}
