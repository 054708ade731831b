// Stand-in for Egelke.Eid.Client: the reader watch of the Belgian eID client. No card reader is attached here,
// so listening finds no reader and CardInsert is never raised.
using System;
using Egelke.Eid.Client.Model;

namespace Egelke.Eid.Client
{
    public enum ReaderScope
    {
        User,
        Terminal,
        System
    }

    /// <summary>
    /// A card found in a reader; EidCard is the Belgian eID kind.
    /// </summary>
    public abstract class Card : IDisposable
    {
        protected Card(string aReaderName)
        {
            ReaderName = aReaderName;
        }

        public string ReaderName { get; }

        public abstract void Open();

        public virtual void Dispose()
        {
        }
    }

    public class CardEventArgs : EventArgs
    {
        public CardEventArgs(Card aCard)
        {
            Card = aCard;
        }

        public Card Card { get; }
    }

    /// <summary>
    /// A Belgian eID card. Its files can only be read from a card in a reader, which this machine does not have.
    /// </summary>
    public class EidCard : Card
    {
        internal EidCard(string aReaderName) : base(aReaderName)
        {
        }

        public byte[] Picture { get; private set; }

        public Identity Identity { get; private set; }

        public Address Address { get; private set; }

        public override void Open()
        {
            throw new InvalidOperationException("No eID card in reader '" + ReaderName + "'.");
        }
    }

    /// <summary>
    /// Watches the card readers of the given scope and raises CardInsert when a card goes in.
    /// </summary>
    public class Readers : IDisposable
    {
        private readonly ReaderScope mScope;

        public Readers(ReaderScope aScope)
        {
            mScope = aScope;
        }

        public event EventHandler<CardEventArgs> CardInsert;

        public bool IsListening { get; private set; }

        /// <summary>
        /// Starts watching. With no reader attached there is nothing to watch and no card is ever reported.
        /// </summary>
        public void StartListen()
        {
            IsListening = true;
        }

        public void Dispose()
        {
            IsListening = false;
        }
    }
}
