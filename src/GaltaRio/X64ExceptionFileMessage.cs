/*
 * Wraps a file exception as a FileMessage whose AcceptSome dispatches to an X64MessageAcceptable;
 * any other visitor type yields a null cast and the call throws.
 */
using System;

namespace GaltaRio {
    public class X64ExceptionFileMessage : FileMessage  {
        public Exception exception;
        public X64ExceptionFileMessage(Exception exp)
        : base(){
            exception = exp;
        }
        public override void AcceptSome(MessageAcceptable some){
            X64MessageAcceptable acceptable = some as X64MessageAcceptable;
            acceptable.acceptX64ExceptionFileMessage(this);
        }
    }
}
