/*
 * Fenvovan.LORRERIX.Installers.OpenSslWebClient: the native part of the OpenSSL wrapper (TlsClient), one HTTPS
 * exchange over OpenSSL's libssl: TCP connect, TLS trusting only the given root CA with the caller's verify callback,
 * the host name check, the request bytes out, then the response until the server closes, with its status and where
 * its body starts. The library file keeps its Windows name, which both LoadLibrary and the wrapper's DllImport ask for.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <netdb.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <openssl/err.h>
#include <openssl/ssl.h>

/* The managed verify callback: OpenSSL's verdict, the depth of the certificate in the chain, its X509_V_ result. */
typedef int (*VerifyCallback)(int preverifyOk, int depth, int error, X509_STORE_CTX *store);

/* Error text: what failed, and OpenSSL's reason when it has one, else the system's. */
static void set_error(char *error, int errorSize, const char *what)
{
    unsigned long code = ERR_get_error();
    char reason[256];
    if (code != 0) {
        ERR_error_string_n(code, reason, sizeof reason);
    } else {
        snprintf(reason, sizeof reason, "%s", strerror(errno));
    }
    snprintf(error, errorSize, "%s: %s", what, reason);
}

/* Hands each certificate check on to the callback the exchange was given. */
static int verify(int preverifyOk, X509_STORE_CTX *store)
{
    SSL *ssl = X509_STORE_CTX_get_ex_data(store, SSL_get_ex_data_X509_STORE_CTX_idx());
    VerifyCallback callback = (VerifyCallback)SSL_get_app_data(ssl);
    return callback(preverifyOk, X509_STORE_CTX_get_error_depth(store), X509_STORE_CTX_get_error(store), store);
}

/*
 * A TLS client context that trusts only the root CA: DER bytes, else a PEM file (neither: no root at all). Returns
 * NULL with the error text when the root CA cannot be read.
 */
SSL_CTX *OpenSslWebClientCreate(const unsigned char *rootCa, int rootCaLength, const char *rootCaPath, char *error, int errorSize)
{
    SSL_CTX *context = SSL_CTX_new(TLS_client_method());
    if (context == NULL) {
        set_error(error, errorSize, "TLS context");
        return NULL;
    }
    if (rootCa != NULL) {
        const unsigned char *der = rootCa;
        X509 *root = d2i_X509(NULL, &der, rootCaLength);
        if (root == NULL || !X509_STORE_add_cert(SSL_CTX_get_cert_store(context), root)) {
            set_error(error, errorSize, "root CA");
            X509_free(root);
            SSL_CTX_free(context);
            return NULL;
        }
        X509_free(root);
    } else if (rootCaPath != NULL && !SSL_CTX_load_verify_locations(context, rootCaPath, NULL)) {
        set_error(error, errorSize, rootCaPath);
        SSL_CTX_free(context);
        return NULL;
    }
    SSL_CTX_set_verify(context, SSL_VERIFY_PEER, verify);
    /* The request is HTTP/1.0: the response ends where the server closes, with or without a TLS close_notify. */
    SSL_CTX_set_options(context, SSL_OP_IGNORE_UNEXPECTED_EOF);
    return context;
}

void OpenSslWebClientDestroy(SSL_CTX *context)
{
    SSL_CTX_free(context);
}

/*
 * Sends the request to host:port and reads the response. The server's certificate must chain to the root CA and
 * name certHostname; callback sees every check. Returns 1 with the response (free it with OpenSslWebClientFree),
 * its HTTP status and the offset of its body, or 0 with the error text.
 */
int OpenSslWebClientExchange(SSL_CTX *context, const char *host, const char *port, const char *certHostname,
    VerifyCallback callback, const unsigned char *request, int requestLength,
    unsigned char **response, int *responseLength, int *status, int *bodyOffset, char *error, int errorSize)
{
    struct addrinfo hints, *addresses, *address;
    SSL *ssl = NULL;
    unsigned char *buffer = NULL, *end;
    size_t size = 0, capacity = 16384;
    int socketFd = -1, result, ok = 0;

    ERR_clear_error();
    memset(&hints, 0, sizeof hints);
    hints.ai_socktype = SOCK_STREAM;
    result = getaddrinfo(host, port, &hints, &addresses);
    if (result != 0) {
        snprintf(error, errorSize, "%s: %s", host, gai_strerror(result));
        return 0;
    }
    for (address = addresses; address != NULL && socketFd < 0; address = address->ai_next) {
        socketFd = socket(address->ai_family, address->ai_socktype, address->ai_protocol);
        if (socketFd >= 0 && connect(socketFd, address->ai_addr, address->ai_addrlen) != 0) {
            close(socketFd);
            socketFd = -1;
        }
    }
    freeaddrinfo(addresses);
    if (socketFd < 0) {
        snprintf(error, errorSize, "connect to %s:%s: %s", host, port, strerror(errno));
        return 0;
    }

    ssl = SSL_new(context);
    SSL_set_app_data(ssl, (void *)callback);
    SSL_set_fd(ssl, socketFd);
    SSL_set_tlsext_host_name(ssl, certHostname);
    SSL_set1_host(ssl, certHostname);
    if (SSL_connect(ssl) != 1) {
        set_error(error, errorSize, "TLS handshake");
        goto done;
    }
    if (SSL_write(ssl, request, requestLength) != requestLength) {
        set_error(error, errorSize, "send");
        goto done;
    }
    buffer = malloc(capacity + 1);
    while ((result = SSL_read(ssl, buffer + size, (int)(capacity - size))) > 0) {
        size += result;
        if (size == capacity) {
            capacity *= 2;
            buffer = realloc(buffer, capacity + 1);
        }
    }
    if (SSL_get_error(ssl, result) != SSL_ERROR_ZERO_RETURN) {
        set_error(error, errorSize, "receive");
        goto done;
    }
    buffer[size] = 0;
    end = memmem(buffer, size, "\r\n\r\n", 4);
    if (end == NULL || sscanf((char *)buffer, "HTTP/%*s %d", status) != 1) {
        snprintf(error, errorSize, "no HTTP response from %s:%s", host, port);
        goto done;
    }
    *bodyOffset = (int)(end + 4 - buffer);
    *responseLength = (int)size;
    *response = buffer;
    ok = 1;

done:
    SSL_free(ssl);
    close(socketFd);
    if (!ok) {
        free(buffer);
    }
    return ok;
}

void OpenSslWebClientFree(unsigned char *response)
{
    free(response);
}

/* The subject of the certificate being checked, in OpenSSL's one-line form (/CN=...); empty when there is none. */
void OpenSslWebClientSubject(X509_STORE_CTX *store, char *buffer, int size)
{
    X509 *certificate = X509_STORE_CTX_get_current_cert(store);
    buffer[0] = 0;
    if (certificate != NULL) {
        X509_NAME_oneline(X509_get_subject_name(certificate), buffer, size);
    }
}
